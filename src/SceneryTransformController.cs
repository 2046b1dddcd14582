using UnityEngine;

/// <summary>
/// Scenery that the goos slide along while they touch it.
/// </summary>
public class SceneryTransformController : MonoBehaviour
{
	public	bool	sliding;
}
