/*
 * Plays the assigned animation when a collider carrying GooControls or DefenceGooControls enters
 * this trigger.
 */
using UnityEngine;

public class BreakingPlatformPlant_AnimationTrigger : MonoBehaviour
{

	public Animation ani;


	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.GetComponent<GooControls>() || col.gameObject.GetComponent<DefenceGooControls>())
		{
			ani.Play();
		}
	}
}
