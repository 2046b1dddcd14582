using UnityEngine;

/// <summary>
/// A plant that pops a goo that runs into it up into the air (IngameSchwarm gives the push); the
/// plant plays its pop animation and sound.
/// </summary>
public class ObstaclePopPlant : MonoBehaviour
{
	public	AudioClip	popSound;

	Animation			ani;

	public void Init()
	{
		ani = GetComponentInChildren<Animation>();
	}

	public void PopPlant()
	{
		if (ani)
			ani.Play();
		if (popSound)
			AudioSource.PlayClipAtPoint(popSound, transform.position);
	}
}
