using UnityEngine;

/// <summary>
/// Counts the dead goos that were collected.
/// </summary>
public class JumpOnSpawner : MonoBehaviour
{
	public	static	int	deadGooCount;
}
