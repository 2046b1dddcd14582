using UnityEngine;

/// <summary>
/// The swarm's shared motion: the main goo hands it its velocity and the least velocity of the
/// goos, which it eases, and it keeps the sounds that every goo takes on.
/// </summary>
public class SomController : MonoBehaviour
{
	public	AudioClip[]		happyAgainSound2, ggoIsLaughingParticle, ggoIsHappyJumping, ggoIsHappyJumpingEnd;
	public	AudioClip[]		jumpingSounds, crippleJumpSounds, movingSound;
	public	AudioClip		landingSound;
	public	AudioClip[]		deadThroughPing, deadByImpactRock, outOfSwarm, crushedSounds, deadPoisenedSounds, poisenedSounds;

	public	float			velocityLerp	= 0.1f;
	public	float			maxVelocity		= 10f;

	// The heading of the swarm's motion around the up axis, in degrees.
	public	float			hipRotation;
	public	float			movingMinVelocity;

	SystemInit				system;

	public void Init(SystemInit sys)
	{
		system = sys;
	}

	/// <summary>
	/// Eases the swarm's velocity towards the main goo's; the heading and the moving sound follow it.
	/// </summary>
	public void LerpUpdateVelocity(Vector3 velocity)
	{
		system.gamePlayOperationsData.som.SchwarmVelocity = Vector3.Lerp(system.gamePlayOperationsData.som.SchwarmVelocity, velocity, velocityLerp);
		Vector3 swarmVelocity = system.gamePlayOperationsData.som.SchwarmVelocity;

		if (swarmVelocity.x != 0 || swarmVelocity.z != 0)
			hipRotation = Mathf.Atan2(swarmVelocity.x, swarmVelocity.z) * Mathf.Rad2Deg;
		if (system.soundScript != null)
			system.soundScript.SetMovingVolume(Mathf.Clamp01(swarmVelocity.magnitude / maxVelocity));
	}

	public void LerpMovingMinVelocity(float minVelocity)
	{
		movingMinVelocity = Mathf.Lerp(movingMinVelocity, minVelocity, velocityLerp);
	}
}
