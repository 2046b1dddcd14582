using UnityEngine;

/// <summary>
/// Marks an animation that the seed animation with the number exact may play.
/// </summary>
public class CouldPlay : MonoBehaviour
{
	public int exact;
}
