using UnityEngine;

/// <summary>
/// Finds a library's sound object, making it when it is missing.
/// </summary>
public static class AddSoundToGameLibrary
{
	public static AudioSource FindOrCreateSoundObj(string soundName, AudioClip clip, DoPlaySound library)
	{
		AudioSource	source	=	library.FindSoundByName(soundName);
		if(source == null)
		{
			GameObject	go	=	new GameObject(soundName, typeof(AudioSource));
			go.transform.parent	=	library.transform;
			source	=	go.audio;
		}
		source.clip	=	clip;
		return source;
	}
	
	/// <summary>
	/// An action has no sound object of its own: the library carries it out.
	/// </summary>
	public static void FindOrCreateSoundObj(PickleBase.PickleActionName action, AudioClip clip, DoPlaySound library)
	{
		library.FindSoundByName(action);
	}
}
