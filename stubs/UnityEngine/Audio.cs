// Stand-in for the Unity engine: AudioClip, AudioSource, AudioListener and AudioRolloffMode.
// Nothing is heard. A source keeps its settings and plays its clip on the real-time clock, as the
// engine's audio does (Time.timeScale does not slow it; AudioListener.pause does): a looping
// source plays until stopped, a non-looping one stops after length / pitch seconds. What was
// played can be read back by the host (PlayedClips, OneShotCount).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed partial class AudioClip : Object
	{
		internal AudioClip() { }

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		// A clip of silence of the given size; its length is lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			return clip;
		}
	}

	public partial class AudioSource : Behaviour
	{
		AudioClip clipValue;
		bool playing, paused;
		float position, delay;
		List<float> oneShots = new List<float>();

		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
		public int priority { get; set; } = 128;
		public float panLevel { get; set; } = 1f;
		public float dopplerLevel { get; set; } = 1f;
		public float spread { get; set; }

		/// <summary>Host side: every clip started on this source (Play and PlayOneShot), in order.</summary>
		public List<AudioClip> PlayedClips { get; private set; } = new List<AudioClip>();
		/// <summary>Host side: how many PlayOneShot calls this source had.</summary>
		public int OneShotCount { get; private set; }

		public AudioClip clip
		{
			get { return clipValue; }
			set { if (clipValue != value) { playing = false; paused = false; position = 0f; } clipValue = value; }
		}

		public bool isPlaying { get { return playing && !paused || oneShots.Count > 0; } }

		// The playback position in seconds.
		public float time
		{
			get { return position; }
			set { position = clipValue ? Mathf.Clamp(value, 0f, clipValue.length) : 0f; }
		}

		internal override void OnCloned()
		{
			oneShots = new List<float>();
			PlayedClips = new List<AudioClip>();
			OneShotCount = 0;
			playing = false; paused = false; position = 0f; delay = 0f;
		}

		internal override void DoEnable()
		{
			if (playOnAwake && clipValue) Play();
		}

		internal override void DoDisable()
		{
			Stop();
			oneShots.Clear();
		}

		// delay is in samples at 44.1 kHz, as the engine documents it.
		public void Play(ulong delay = 0)
		{
			if (!clipValue) return;
			if (playing && !paused) position = 0f; // a playing clip starts again; a paused one goes on
			playing = true;
			paused = false;
			this.delay = delay / 44100f;
			PlayedClips.Add(clipValue);
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			position = 0f;
			delay = 0f;
		}

		public void Pause()
		{
			if (playing) paused = true;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!clip) return;
			OneShotCount++;
			PlayedClips.Add(clip);
			oneShots.Add(clip.length);
		}

		// A temporary "One shot audio" object plays the clip and is destroyed after it.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			// The clip runs on real time, the destroy on scaled time.
			Destroy(go, clip.length * Mathf.Max(Time.timeScale, 0.01f));
		}

		internal override void EngineFrame(float deltaTime)
		{
			if (AudioListener.pause) return;
			float dt = Time.unscaledDeltaTime;
			for (int i = oneShots.Count - 1; i >= 0; i--)
			{
				oneShots[i] -= dt * Mathf.Abs(pitch);
				if (oneShots[i] <= 1e-4f) oneShots.RemoveAt(i);
			}
			if (!playing || paused) return;
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return;
				dt = -delay;
				delay = 0f;
			}
			float length = clipValue ? clipValue.length : 0f;
			position += dt * pitch;
			if (position >= length - 1e-4f || position < 0f)
			{
				if (loop && length > 0f) position = Mathf.Repeat(position, length);
				else Stop();
			}
		}
	}

	public partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
