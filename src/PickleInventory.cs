using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The things the swarm has picked up.
/// </summary>
[System.Serializable]
public class PickleInventory
{
	public	List<GameObject>	actualizeShitsHere	=	new List<GameObject>();
}
