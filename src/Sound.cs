/*
 * The central audio object. Init takes the SystemInit, uses child 0 for the moving loop, child 1
 * for atmosphere and this object's own source for music. It starts the loop at once and fades the
 * music in, and the atmosphere too when it has a clip. Other scripts call PlaySoundAtPos to spawn
 * a temporary positioned source set up from BrividorAudioSettings, which is destroyed when its
 * clip ends. PssShh ducks the music and later restores it. The nested BrividorAudioSource
 * singleton plays one-shots and builds configured sources.
 */
using UnityEngine;
using System.Collections;

public class Sound : MonoBehaviour {
	
	[System.Serializable]
	public class BrividorAudioSettings {
		// 0 = logarithmic; 1 = linear
		public AudioRolloffMode rolloffMode;
		/// <summary>
		/// Whole-unit distances, copied onto AudioSource.minDistance and maxDistance.
		/// </summary>
		public int minDist, maxDist;
		public float volume;
		public float panLvl;
		public float spreadLvl;
		public float doppler;
		public float pitch;
		// the volume that unmuting gives back to AudioBanks.MasterVolume
		public float masterVolume = 1.0f;
		public SoundType soundType;
		// inspector data: an object's sound plays while entry 0 is 1
		public int[] frequencyMap;
		/// <summary>
		/// Runtime-only; these are not saved with the inspector data and are set by InitAudio.
		/// </summary>
		[System.NonSerialized]
		public AudioSource goAudioSource;
		[System.NonSerialized]
		public bool initCheck;

		/// <summary>
		/// Gives these settings their own source under the system object, set up with them.
		/// </summary>
		public void InitAudio (SystemInit system) {
			// The source sits on a new child object at the system object's origin.
			goAudioSource = BrividorAudioSource.instance.CreateNewAudioSource ("goAudioSource", system.gameObject, this);
			initCheck = true;
		}
	}

	public enum SoundType {
		effect,
		music,
		atmo,
		menu
	}

	/// <summary>
	/// The volume of everything heard, kept on the listener.
	/// </summary>
	public static class AudioBanks {
		public static float MasterVolume {
			// Reads and writes AudioListener.volume, which scales every source that is heard.
			get { return AudioListener.volume; }
			set { AudioListener.volume = value; }
		}
	}

	/// <summary>
	/// Plays one-shot sounds on temporary sources and sets sources up from audio settings.
	/// </summary>
	public class BrividorAudioSource {
		/// <summary>
		/// One shared instance, created when the class is first used.
		/// </summary>
		public static readonly BrividorAudioSource instance = new BrividorAudioSource ();

		/// <summary>
		/// The source keeps AudioSource defaults, since no settings are applied. Its object is
		/// destroyed after the clip length.
		/// </summary>
		public AudioSource PlayOneShot (Transform tr, AudioClip clip, SoundType type) {
			GameObject go = new GameObject ("soundAtPos");
			go.transform.position = tr.position;
			AudioSource source = go.AddComponent<AudioSource> ();
			source.clip = clip;
			source.Play ();
			Destroy (go, clip.length);
			return source;
		}

		/// <summary>
		/// Copies the eight source properties from the settings: rolloff, both distances, volume,
		/// pan, spread, doppler and pitch.
		/// </summary>
		public void SetupWithAudioSettings (AudioSource source, BrividorAudioSettings settings) {
			source.rolloffMode = settings.rolloffMode;
			source.minDistance = settings.minDist;
			source.maxDistance = settings.maxDist;
			source.volume = settings.volume;
			source.panLevel = settings.panLvl;
			source.spread = settings.spreadLvl;
			source.dopplerLevel = settings.doppler;
			source.pitch = settings.pitch;
		}

		// A new source on its own child of the object, set up from the settings.
		public AudioSource CreateNewAudioSource (string name, GameObject parent, BrividorAudioSettings settings) {
			GameObject go = new GameObject (name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			AudioSource source = go.AddComponent<AudioSource> ();
			SetupWithAudioSettings (source, settings);
			return source;
		}
	}

	public AudioClip ingameSoundClip_Moving01;
	public AudioClip ingameSoundClip_Atmo01;
	public AudioClip ingameMusicClip01;
	public AudioClip cannotDoSound;

	SystemInit system;
	AudioSource ingameSound_Moving, ingameSound_Atmo, ingameMusic;
	public static AudioSource menuSound;
	public float atmoVolume, musicVolume;
	public float atmoFadeInDuration, musicFadeInDuration;


	public void Init (SystemInit sys) {
		system = sys;

		// The child order matters: child 0 holds the moving loop and child 1 the atmosphere.
		ingameSound_Moving = transform.GetChild (0).GetComponent<AudioSource> ();
		ingameSound_Atmo = transform.GetChild (1).GetComponent<AudioSource> ();
		ingameMusic = gameObject.GetComponent<AudioSource> ();
		
		ingameSound_Moving.clip = ingameSoundClip_Moving01;
		ingameSound_Moving.loop = true;
		ingameSound_Moving.Play ();
		
		ingameMusic.clip = ingameMusicClip01;
		// Started by name; the coroutine reads the AudioSource from the GameObject it is given.
		StartCoroutine ("FadeInSource", ingameMusic.gameObject);
		
		if (ingameSoundClip_Atmo01 != null) {
			ingameSound_Atmo.clip = ingameSoundClip_Atmo01;
			StartCoroutine ("FadeInSource", ingameSound_Atmo.gameObject);
		}
	}

	IEnumerator FadeInSource (GameObject go) {
		AudioSource soundSource;
		soundSource = go.GetComponent<AudioSource>();

		float curVol;
		// The music source fades to musicVolume; any other source fades to atmoVolume.
		if (soundSource != ingameMusic) curVol = atmoVolume; 
		else curVol = musicVolume;
		float targetVol = curVol;
		float stepsForInc = 10.0f;
		// Ten equal steps, one every 0.1 s; e.g. musicVolume 0.5 gives steps of 0.05, about one
		// second in all.
		float increaseVolEachStep = curVol / stepsForInc;
		// for fading in we start with a low volume
		curVol = 0.0f;

		soundSource.volume = curVol;
		soundSource.Play ();

		while (curVol < targetVol) {
			if(soundSource == null)
				break;

			curVol += increaseVolEachStep;
			soundSource.volume = curVol;
			yield return new WaitForSeconds (0.1f);
		}
	}

	IEnumerator Low_PssShh (bool create, GameObject go, float changeVol) {
		if (ingameMusic != null) {
			float wanted;

			float curVol = ingameMusic.volume;
			float stepsForInc = 10.0f;
			// The step is a tenth of the gap; e.g. volume 1 and changeVol 0.3 give steps of 0.07.
			// Raising always aims at 1.0, and go is destroyed only after raising. Nothing happens
			// when there is no music source.
			float increaseVolEachStep = System.Math.Abs(curVol - changeVol) / stepsForInc;

			if (create == true) {
				// shhing
				wanted = changeVol;

				while (curVol > wanted) {
					if(ingameMusic == null) {
						break;
					}

					curVol -= increaseVolEachStep;
					ingameMusic.volume = curVol;
					yield return new WaitForSeconds (0.1f);
				}
			} else {
				wanted = 1.0f;

				while (curVol < wanted) {
					if(ingameMusic == null)
						break;

					curVol += increaseVolEachStep;
					ingameMusic.volume = curVol;
					yield return new WaitForSeconds (0.1f);
				}
								
				// destroy particle here
				Destroy (go);
			}
		}
	}

	IEnumerator Fadeout_bgSource (GameObject go) {
		float curVol = go.audio.volume;
		float stepsForInc = 10.0f;
		// Ten steps of a tenth of the starting volume, one every 0.1 s; stops early if go is
		// destroyed.
		float decreaseVolEachStep = curVol / stepsForInc;
		
		while (curVol > 0.0f) {
			if(go == null)
				break;
			
			curVol -= decreaseVolEachStep;
			go.audio.volume = curVol;
			yield return new WaitForSeconds (0.1f);
		}
	}

	public void SetMovingVolume (float speed) {
		if (ingameSound_Moving != null)
			ingameSound_Moving.volume = speed;
	}

	/// <summary>
	/// Plays a menu (UI) sound on the shared menu source.
	/// </summary>
	public void GLBMPlaySound (AudioClip sound) {
		// Added on first use and kept static, so every Sound instance shares one menu source.
		if (menuSound == null)
			menuSound = gameObject.AddComponent<AudioSource> ();
		menuSound.PlayOneShot (sound);
	}

	/// <summary>
	/// Lowers the music to vol while go is there (create), or raises it again and destroys go.
	/// </summary>
	public void PssShh (bool create, GameObject go, float vol) {
		StartCoroutine (Low_PssShh (create, go, vol));
	}

	public void PlaySound (AudioClip sound, float vol = 1.0f) {
		audio.clip = sound;
		// Plays on this object's AudioSource and replaces its clip; cannotDoSound always plays at
		// 0.3 whatever vol is passed.
		if (sound != cannotDoSound)
			audio.volume = vol;
		else 
			audio.volume = 0.3f;

		audio.Play ();
	}
	
	public void PlaySoundAtPos (AudioClip sound, Vector3 pos, BrividorAudioSettings settings) {
		GameObject go = new GameObject("soundAtPos");
		go.transform.parent = transform;
		go.transform.position = pos;
		go.AddComponent (typeof(AudioSource));
		AudioSource source = (AudioSource)go.GetComponent (typeof(AudioSource));
		source.clip = sound;
		// Rolloff is copied only for Custom; any other mode leaves the source at its default.
		if(settings.rolloffMode == AudioRolloffMode.Custom)
		source.rolloffMode = settings.rolloffMode;
		source.minDistance = settings.minDist;
		source.maxDistance = settings.maxDist;
		source.volume = settings.volume;
		source.panLevel = settings.panLvl;
		source.spread = settings.spreadLvl;
		source.dopplerLevel = settings.doppler;
		source.pitch = settings.pitch;
		go.audio.Play ();
		
		// The temporary object lives exactly as long as the clip.
		Destroy (go, go.audio.clip.length);
	}

	public void PlaySoundAtPosReverse (AudioClip sound, Vector3 pos, BrividorAudioSettings settings) {
		// This is the delayed routine with zero delay.
		StartCoroutine (PlaySoundAtPosDelayedRoutine (sound, pos, settings, 0.0f));
	}

	public void PlaySoundAtPosDelayed (AudioClip sound, Vector3 pos, BrividorAudioSettings settings, float delay) {
		StartCoroutine (PlaySoundAtPosDelayedRoutine (sound, pos, settings, delay));
	}

	/// <summary>
	/// After the delay, a positioned source is spawned. Each round then waits according to the
	/// player's distance, dips the volume and ramps it back up, raises the pitch and lowers vol by
	/// 0.05. When vol drops below zero the object is destroyed; e.g. a starting volume of 0.3 gives
	/// about seven rounds.
	/// </summary>
	IEnumerator PlaySoundAtPosDelayedRoutine (AudioClip sound, Vector3 pos, BrividorAudioSettings settings, float delay) {
		yield return new WaitForSeconds (delay);
		GameObject go = new GameObject("soundAtPos");
		go.transform.parent = transform;
		go.transform.position = pos;
		go.AddComponent (typeof(AudioSource));

		AudioSource soundSource = (AudioSource)go.GetComponent (typeof(AudioSource));
		soundSource.clip = sound;
		if(settings.rolloffMode == AudioRolloffMode.Custom)
			soundSource.rolloffMode = settings.rolloffMode;
		soundSource.minDistance = settings.minDist;
		soundSource.maxDistance = settings.maxDist;
		soundSource.volume = settings.volume;
		soundSource.panLevel = settings.panLvl;
		soundSource.spread = settings.spreadLvl;
		soundSource.dopplerLevel = settings.doppler;
		soundSource.pitch = settings.pitch;
		go.audio.Play ();

		float vol = soundSource.volume;
		float nextPitch = settings.pitch;
		float distRange = settings.maxDist - settings.minDist;
		float wantedVol, delayByDist, newVol, newVolSteps, volSteps;
		bool checkNull = false;

		while (vol >= 0.0f) {
			if(checkNull == true && soundSource == null) {
				break;
			}

			delayByDist = Vector3.Distance(pos, GameObject.FindGameObjectWithTag("Player").transform.position);
			// The wait is the inverse of the fraction of the range covered; e.g. range 1 to 21 and
			// distance 11 give 1 / 0.5 = 2 s, so a farther player means shorter waits. An object
			// tagged Player must exist.
			delayByDist = 1.0f / ((delayByDist - settings.minDist) / distRange);
			yield return new WaitForSeconds (delayByDist);

			// From the second round on, a destroyed source ends the routine.
			if(checkNull == false) {
				checkNull = true;
				yield return new WaitForSeconds (0.0f);
			}

			if(checkNull == true && soundSource == null) {
				break;
			}

			newVolSteps = 10;
			volSteps = 1.0f / newVolSteps;
			newVol = 0.0f;
			
			// The volume dips half a step below vol, never under 0; e.g. vol 0.3 dips to 0.25, and
			// wantedVol is 0.35.
			if (vol - volSteps*0.5f > 0.0f) newVol = vol - volSteps*0.5f;
			
			soundSource.volume = newVol;
			wantedVol = vol + volSteps*0.5f;
			
			// Raises volume in steps of 0.1 up to half a step above vol; with nextPitch at 5 or
			// above it is not raised any more.
			while (newVol < wantedVol && nextPitch < 5.0f) {
				if(checkNull == true && soundSource == null) {
					break;
				}
				
				newVol += volSteps;
				
				if(newVol <= 1.0f)
					soundSource.volume = newVol;
				else
					soundSource.volume = 1.0f;
				
				yield return new WaitForSeconds (0.001f);
			}
			
			soundSource.pitch = nextPitch;
			// Each round the pitch rises by half the current vol.
			nextPitch += vol*0.5f;
			vol -= volSteps*0.5f;
		}
		
		Destroy (go);
	}
}
