// Stand-in for the Unity engine: the legacy Animation component with its AnimationStates,
// AnimationClip, AnimationEvent, WrapMode and PlayMode. No curves are kept and nothing moves: a
// clip is a named length with events. Each frame (scaled time) the enabled states advance by
// speed * deltaTime with their wrap mode, weights fade for Blend/CrossFade, and the events whose
// time a state passes are sent to the scripts on the animation's object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed partial class AnimationEvent
	{
		public string functionName { get; set; } = "";
		public float time { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public string stringParameter { get; set; } = "";
		public Object objectReferenceParameter { get; set; }
		// The state that fired the event (set when it is sent).
		public AnimationState animationState { get; internal set; }

		internal AnimationEvent Copy() { return (AnimationEvent)MemberwiseClone(); }
	}

	public sealed partial class AnimationClip : Object
	{
		List<AnimationEvent> eventList = new List<AnimationEvent>();

		public AnimationClip() { }

		// Read-only in the engine; settable here so the start can give a placeholder clip its length.
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }

		internal override void OnCloned() { eventList = new List<AnimationEvent>(eventList); }

		// The clip keeps its own copy of the event, as the engine does.
		public void AddEvent(AnimationEvent evt) { eventList.Add(evt.Copy()); }
		// Not in the engine's documentation, but called by the game: removes all of the clip's events.
		public void RemoveEvents() { eventList.Clear(); }
		public AnimationEvent[] events
		{
			get { return eventList.ConvertAll(e => e.Copy()).ToArray(); }
			set { eventList = new List<AnimationEvent>(); if (value != null) foreach (AnimationEvent e in value) AddEvent(e); }
		}
		internal AnimationEvent[] EventsSnapshot() { return eventList.ToArray(); }
	}

	public sealed partial class AnimationState
	{
		internal Animation owner;
		bool enabledValue;
		internal WrapMode wrap;
		internal bool fresh;
		internal bool fading, stopWhenFaded;
		internal float targetWeight, fadeRate;

		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			this.owner = owner;
			this.name = name;
			this.clip = clip;
		}

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public float length { get { return clip ? clip.length : 0f; } }

		// A disabled state keeps its time; enabling it makes it play on from there.
		public bool enabled
		{
			get { return enabledValue; }
			set { if (value && !enabledValue) fresh = true; enabledValue = value; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		// The state's own mode if set, else the clip's; Default falls back to the component's, then Once.
		public WrapMode wrapMode
		{
			get { return wrap != WrapMode.Default || !clip ? wrap : clip.wrapMode; }
			set { wrap = value; }
		}
		internal WrapMode Effective
		{
			get
			{
				WrapMode m = wrapMode;
				if (m == WrapMode.Default) m = owner.wrapMode;
				return m == WrapMode.Default ? WrapMode.Once : m;
			}
		}

		internal void Halt()
		{
			enabledValue = false;
			time = 0f;
			fading = false;
		}
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		WrapMode wrap;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		// Sets the mode of the component and of all its states.
		public WrapMode wrapMode
		{
			get { return wrap; }
			set { wrap = value; foreach (AnimationState s in states) s.wrapMode = value; }
		}

		// A copy starts fresh, as the engine's runtime states are not copied: the same clips, stopped.
		internal override void OnCloned()
		{
			List<AnimationState> copy = new List<AnimationState>();
			foreach (AnimationState s in states)
			{
				AnimationState c = new AnimationState(this, s.name, s.clip);
				c.layer = s.layer;
				c.wrap = s.wrap;
				copy.Add(c);
			}
			states = copy;
		}

		internal override void DoEnable()
		{
			if (playAutomatically && clip) Play();
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (!clip) { Debug.LogError("Animation.AddClip: the clip is null"); return; }
			AnimationState s = this[newName];
			if (s != null) { s.clip = clip; return; }
			s = new AnimationState(this, newName, clip);
			if (wrap != WrapMode.Default) s.wrapMode = wrap;
			states.Add(s);
		}
		// A new clip that covers the frames firstFrame..lastFrame of the given one.
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame = false)
		{
			if (!clip) { Debug.LogError("Animation.AddClip: the clip is null"); return; }
			float rate = clip.frameRate > 0f ? clip.frameRate : 60f;
			float from = firstFrame / rate, to = (lastFrame + (addLoopFrame ? 1 : 0)) / rate;
			AnimationClip part = new AnimationClip { name = newName, frameRate = clip.frameRate, wrapMode = clip.wrapMode, length = Mathf.Max(0f, to - from) };
			foreach (AnimationEvent e in clip.EventsSnapshot())
			{
				if (e.time < from || e.time > to) continue;
				AnimationEvent moved = e.Copy();
				moved.time = e.time - from;
				part.AddEvent(moved);
			}
			AddClip(part, newName);
		}
		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

		// Plays the default clip: the state named as the clip (added if there is none).
		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			if (!clip) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name, mode);
		}
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Find(animation);
			if (s == null) return false;
			foreach (AnimationState other in states)
			{
				if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) other.Halt();
			}
			s.enabled = true;
			s.weight = 1f;
			s.fading = false;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = Find(animation);
			if (s == null) return;
			if (fadeLength <= 0f) { Play(animation, mode); return; }
			foreach (AnimationState other in states)
			{
				if (other == s || !other.enabled || mode != PlayMode.StopAll && other.layer != s.layer) continue;
				FadeTo(other, 0f, fadeLength);
				other.stopWhenFaded = true;
			}
			s.enabled = true;
			FadeTo(s, 1f, fadeLength);
		}

		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState s = Find(animation);
			if (s == null) return;
			s.enabled = true;
			if (fadeLength <= 0f) { s.weight = targetWeight; s.fading = false; return; }
			FadeTo(s, targetWeight, fadeLength);
		}

		static void FadeTo(AnimationState s, float target, float fadeLength)
		{
			s.fading = true;
			s.stopWhenFaded = false;
			s.targetWeight = target;
			s.fadeRate = 1f / fadeLength;
		}

		// Stopping also rewinds, as the engine documents it.
		public void Stop() { foreach (AnimationState s in states) s.Halt(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Halt(); }
		public void Rewind() { foreach (AnimationState s in states) { s.time = 0f; s.fresh = true; } }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) { s.time = 0f; s.fresh = true; } }
		// Applies the states at their current time; no curves are kept, so there is nothing to apply.
		public void Sample() { }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		AnimationState Find(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
			return s;
		}

		internal override void EngineFrame(float deltaTime)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (s.fading)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeRate * deltaTime);
					if (s.weight == s.targetWeight)
					{
						s.fading = false;
						if (s.stopWhenFaded && s.weight <= 0f) s.Halt();
					}
				}
				if (s.enabled) Advance(s, deltaTime);
			}
		}

		void Advance(AnimationState s, float dt)
		{
			float from = s.time, to = from + s.speed * dt, len = s.length;
			bool inclusive = s.fresh;
			s.fresh = false;
			WrapMode mode = s.Effective;
			s.time = to;
			// Once ends at either end of the clip (with a little room for the sum of frame times).
			if (mode == WrapMode.Once && (s.speed > 0f && to >= len - 1e-4f || s.speed < 0f && to <= 1e-4f || len <= 0f))
			{
				s.Halt();
				to = s.speed < 0f ? 0f : len;
			}
			if (to != from) FireEvents(s, from, to, inclusive, mode, len);
		}

		// Sends the events whose time lies between from and to (in the direction of play), in order.
		void FireEvents(AnimationState s, float from, float to, bool inclusive, WrapMode mode, float len)
		{
			AnimationEvent[] evs = s.clip ? s.clip.EventsSnapshot() : null;
			if (evs == null || evs.Length == 0) return;
			if (mode != WrapMode.Loop && mode != WrapMode.PingPong)
			{
				// The clip's time stays within 0..length: nothing lies beyond its ends.
				from = Mathf.Clamp(from, 0f, len);
				to = Mathf.Clamp(to, 0f, len);
				if (from == to && !inclusive) return;
			}
			bool forward = to > from || to == from && s.speed >= 0f;
			float lo = Mathf.Min(from, to), hi = Mathf.Max(from, to);
			List<KeyValuePair<float, AnimationEvent>> due = new List<KeyValuePair<float, AnimationEvent>>();
			foreach (AnimationEvent e in evs)
			{
				if ((mode == WrapMode.Loop || mode == WrapMode.PingPong) && len > 0f)
				{
					float period = mode == WrapMode.Loop ? len : 2f * len;
					long k0 = (long)Math.Floor((lo - e.time) / period) - 1, k1 = (long)Math.Ceiling((hi - e.time) / period);
					for (long k = k0; k <= k1 && k - k0 < 1000; k++)
					{
						Consider(due, e, e.time + k * period, from, to, forward, inclusive);
						if (mode == WrapMode.PingPong && e.time < len) Consider(due, e, 2f * len - e.time + k * period, from, to, forward, inclusive);
					}
				}
				else Consider(due, e, e.time, from, to, forward, inclusive);
			}
			due.Sort((a, b) => forward ? a.Key.CompareTo(b.Key) : b.Key.CompareTo(a.Key));
			foreach (KeyValuePair<float, AnimationEvent> d in due)
			{
				if (destroyed) return;
				Send(d.Value, s);
			}
		}

		static void Consider(List<KeyValuePair<float, AnimationEvent>> due, AnimationEvent e, float at, float from, float to, bool forward, bool inclusive)
		{
			bool hit = forward ? (inclusive ? at >= from : at > from) && at <= to : (inclusive ? at <= from : at < from) && at >= to;
			if (hit) due.Add(new KeyValuePair<float, AnimationEvent>(at, e));
		}

		// The event's function gets the parameter its signature asks for (or the event itself).
		void Send(AnimationEvent e, AnimationState s)
		{
			AnimationEvent sent = e.Copy();
			sent.animationState = s;
			foreach (Component c in gameObject.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				MethodInfo m = Receiver(b.GetType(), e.functionName);
				if (m == null) continue;
				object arg = null;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1)
				{
					Type t = ps[0].ParameterType;
					if (t == typeof(AnimationEvent)) arg = sent;
					else if (t == typeof(float)) arg = e.floatParameter;
					else if (t == typeof(int)) arg = e.intParameter;
					else if (t == typeof(string)) arg = e.stringParameter;
					else if (typeof(Object).IsAssignableFrom(t)) arg = e.objectReferenceParameter;
				}
				Engine.Invoke(b, e.functionName, arg, false);
			}
		}

		static MethodInfo Receiver(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1) return m;
				}
			}
			return null;
		}
	}
}
