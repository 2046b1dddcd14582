using System;
using System.Collections.Generic;

/// <summary>
/// Hands game events to the listeners of their type.
/// </summary>
public class EventManager
{
	static EventManager instance;
	public static EventManager Instance
	{
		get
		{
			if (instance == null) instance = new EventManager();
			return instance;
		}
	}

	public class GameEvent
	{
	}

	/// <summary>
	/// The goo cut a seed: the goo and the number of the seed animation.
	/// </summary>
	public class SeedCutEvent : GameEvent
	{
		public UnityEngine.Transform goo;
		public int seedAnimationNr;

		public SeedCutEvent(UnityEngine.Transform goo, int seedAnimationNr)
		{
			this.goo = goo;
			this.seedAnimationNr = seedAnimationNr;
		}
	}

	Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

	public void AddListener<T>(Action<T> listener) where T : GameEvent
	{
		Delegate d;
		listeners.TryGetValue(typeof(T), out d);
		listeners[typeof(T)] = Delegate.Combine(d, listener);
	}

	public void RemoveListener<T>(Action<T> listener) where T : GameEvent
	{
		Delegate d;
		if (listeners.TryGetValue(typeof(T), out d))
			listeners[typeof(T)] = Delegate.Remove(d, listener);
	}

	public void TriggerEvent(GameEvent e)
	{
		Delegate d;
		if (listeners.TryGetValue(e.GetType(), out d) && d != null)
			d.DynamicInvoke(e);
	}
}
