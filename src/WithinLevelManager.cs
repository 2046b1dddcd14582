using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The state of the loaded level: the seed animations taken back at a checkpoint (an Animation,
/// or "Del:name/seed" for one that had none to play).
/// </summary>
public class WithinLevelManager : MonoBehaviour
{
	public static WithinLevelManager instance;

	public List<object> RemovedAnimations = new List<object>();

	void Awake()
	{
		instance = this;
	}
}
