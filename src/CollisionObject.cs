using UnityEngine;

/// <summary>
/// Sits on the collider of a checkpoint and tells what the checkpoint sets up again when the
/// swarm starts over from it: the camera or the mission markers.
/// </summary>
public class CollisionObject : MonoBehaviour
{
	public enum TriggerType
	{
		connectToCamera,
		placeMarker
	}
	
	public	TriggerType	triggerType;
}
