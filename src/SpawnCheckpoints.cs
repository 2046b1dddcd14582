using UnityEngine;

/// <summary>
/// On the object tagged CheckpointHelper: the checkpoints of the level, its child checkpoints
/// when none are set.
/// </summary>
public class SpawnCheckpoints : MonoBehaviour
{
	public CheckPoint[] CheckPoints;

	void Awake()
	{
		if (CheckPoints == null || CheckPoints.Length == 0)
			CheckPoints = GetComponentsInChildren<CheckPoint>(true);
	}
}
