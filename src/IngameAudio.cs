using UnityEngine;

/// <summary>
/// Ingame sounds that play on an object's own source. ObjectSoundOn switches the object sounds.
/// </summary>
public class IngameAudio : MonoBehaviour
{
	public static IngameAudio instance;
	public static bool ObjectSoundOn = true;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Plays the clip on the object's audio source (made if it has none) with a random pitch
	/// between the two values and the given 3D distances; returns the source.
	/// </summary>
	public AudioSource GenericSoundOnSource(AudioClip clip, bool loop, Component onObject, float volume, float pitchFrom, float pitchTo, float minDistance, float maxDistance)
	{
		if (clip == null || onObject == null) return null;

		AudioSource source = onObject.audio;
		if (source == null)
			source = onObject.gameObject.AddComponent<AudioSource>();

		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		source.pitch = Random.Range(pitchFrom, pitchTo);
		source.minDistance = minDistance;
		source.maxDistance = maxDistance;
		source.Play();
		return source;
	}
}
