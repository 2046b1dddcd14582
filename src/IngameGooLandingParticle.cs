using UnityEngine;

/// <summary>
/// The burst of a goo that lands.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class IngameGooLandingParticle : MonoBehaviour
{
	public void Init(SystemInit sys)
	{
		particleSystem.loop = false;
		particleSystem.playOnAwake = false;
		particleSystem.startLifetime = 0.5f;
		particleSystem.startSpeed = 2f;
		particleSystem.Stop();
	}
}
