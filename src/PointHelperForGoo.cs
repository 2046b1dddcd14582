using UnityEngine;

/// <summary>
/// On a goo part: the shy grass that went out of its reach.
/// </summary>
public class PointHelperForGoo : MonoBehaviour
{
	public Transform lastShyGrassGone;

	public void ShyGrassGone(Transform shyGrass)
	{
		lastShyGrassGone = shyGrass;
	}
}
