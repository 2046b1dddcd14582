using UnityEngine;

/// <summary>
/// A floor plane of the level. LevelSettings' plane technology finds the plane under a position;
/// a pushed object that comes to rest there sets the plane's noise number.
/// </summary>
public class plane : MonoBehaviour
{
	public int PlaneNumber;
	public int noiseNumber;
}
