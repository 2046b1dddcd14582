using UnityEngine;

/// <summary>
/// The trail the main goo draws while it jumps.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class IngameGooJumpingTrail : MonoBehaviour
{
	public void Init(SystemInit sys)
	{
		particleSystem.loop = false;
		particleSystem.playOnAwake = false;
		particleSystem.startLifetime = 0.8f;
		particleSystem.startSpeed = 0.2f;
		particleSystem.Stop();
	}
}
