using UnityEngine;

/// <summary>
/// Builds a level's map at random; mapGenerating tells that the level being played is such a map.
/// </summary>
public class RandomLevelBuilder : MonoBehaviour
{
	public	static	bool	mapGenerating;
}
