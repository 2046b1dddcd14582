using UnityEngine;

/// <summary>
/// On a player unit that spikes can harm: the player it belongs to (its root when not set).
/// </summary>
public class HarmPlayer : MonoBehaviour
{
	public GameObject player;

	void Awake()
	{
		if (player == null)
			player = transform.root.gameObject;
	}
}
