using UnityEngine;

/// <summary>
/// The burst of a goo that takes off for a jump.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class IngameGooStartJumpingParticle : MonoBehaviour
{
	public void Init(SystemInit sys)
	{
		particleSystem.loop = false;
		particleSystem.playOnAwake = false;
		particleSystem.startLifetime = 0.4f;
		particleSystem.startSpeed = 3f;
		particleSystem.Stop();
	}
}
