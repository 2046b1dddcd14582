using UnityEngine;

/// <summary>
/// Sits on every goo of the player's swarm: whether the player still controls it, and its index
/// in the swarm's goo sizes.
/// </summary>
public class GooControls : MonoBehaviour
{
	public enum GooState
	{
		controlable,
		inControlable,
		dead
	}

	public	GooState	state;
	public	int			arrayIndex;

	/// <summary>
	/// Kills the goo at once; the gas of plants, its only caller, poisons it.
	/// </summary>
	public void Die()
	{
		GetComponent<IngameSchwarm>().GooIsDead(IngameSchwarm.GooDiesOccasion.poisened);
	}
}
