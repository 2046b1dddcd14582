/*
 * Stops the particle system and its children effectDuration seconds after each enable; a duration
 * of zero or less never stops it.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration;
	private float timer;

	private void OnEnable()
	{
		timer = effectDuration;
	}

	private void Update()
	{
		if (timer > 0f)
		{
			timer -= Time.deltaTime;
			if (timer <= 0f) particleSystem.Stop(true);
		}
	}
}
