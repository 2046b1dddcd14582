using UnityEngine;

/// <summary>
/// The sparkles a goo leaves while it moves: bursts on demand, no steady emission.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class IngameGooMovingParticle : MonoBehaviour
{
	public	int		particlesPerPlay	= 10;

	public void Init(SystemInit sys)
	{
		particleSystem.loop = false;
		particleSystem.enableEmission = false;
		particleSystem.startLifetime = 0.6f;
		particleSystem.startSpeed = 0.5f;
		particleSystem.startSize = 0.1f;
	}

	/// <summary>
	/// Emits particlesPerPlay particles for each step of strength.
	/// </summary>
	public void Play(int strength)
	{
		particleSystem.Emit(particlesPerPlay * strength);
	}

	/// <summary>
	/// Emits count particles at pos, spread up to angle degrees around dir, with the given speed.
	/// </summary>
	public void Emit(int count, Vector3 pos, Vector3 dir, float angle, float speed, Color color)
	{
		for (int i = 0; i < count; i++)
		{
			Vector3 velocity = Quaternion.AngleAxis(Random.Range(-angle, angle) * 0.5f, Random.onUnitSphere) * dir.normalized * speed;
			particleSystem.Emit(pos, velocity, particleSystem.startSize, particleSystem.startLifetime, color);
		}
	}
}
