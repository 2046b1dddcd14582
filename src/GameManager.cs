using UnityEngine;

/// <summary>
/// Holds the player's goo.
/// </summary>
public class GameManager : MonoBehaviour
{
	public	GameObject	goo;
}
