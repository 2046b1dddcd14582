using UnityEngine;

/// <summary>
/// Keeps the level colliders (such as checkpoints) that a movable object is inside.
/// </summary>
public class IngameCollidableObjects : MonoBehaviour
{
	public	GameObject[]	isInLevelCollider	=	new GameObject[0];
	
	void OnTriggerEnter(Collider col)
	{
		if(System.Array.IndexOf(isInLevelCollider, col.gameObject) < 0)
			isInLevelCollider	=	FW.Script.Transform.AddTo(isInLevelCollider, col.gameObject);
	}
	
	void OnTriggerExit(Collider col)
	{
		isInLevelCollider	=	FW.Script.Transform.RemoveFromList(isInLevelCollider, col.gameObject);
	}
}
