using UnityEngine;

/// <summary>
/// Base of the level's mission triggers; a checkpoint keeps them and resets them when the swarm
/// starts over from it.
/// </summary>
public class MissionTriggerClass : MonoBehaviour
{
	public bool triggered;

	public virtual void ResetMe(bool keepTriggered)
	{
		if (!keepTriggered) triggered = false;
	}
}
