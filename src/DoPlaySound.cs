using UnityEngine;
using System.Collections;

/// <summary>
/// A sound library: each sound plays on its own child object named after it. The audio manager,
/// itself one of these, plays clips into the level's library (soundList).
/// </summary>
public class DoPlaySound : MonoBehaviour
{
	public	static	DoPlaySound	soundList;
	
	public void AddClip(string soundName, AudioClip clip, DoPlaySound library)
	{
		AddSoundToGameLibrary.FindOrCreateSoundObj(soundName, clip, library).Play();
	}
	
	public AudioSource FindSoundByName(string soundName)
	{
		Transform	t	=	transform.Find(soundName);
		return t != null ? t.audio : null;
	}
	
	/// <summary>
	/// Carries out the action on this library's sounds.
	/// </summary>
	public void FindSoundByName(PickleBase.PickleActionName action)
	{
		if(action == PickleBase.PickleActionName.StopAll_Sound)
		{
			foreach(AudioSource source in GetComponentsInChildren<AudioSource>())
				source.Stop();
		}
	}
	
	public IEnumerator StopAllSoundBehaviour()
	{
		yield return	null;
		FindSoundByName(PickleBase.PickleActionName.StopAll_Sound);
	}
}
