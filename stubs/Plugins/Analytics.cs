// Stand-in for the analytics service that the game reports to (new users, level events). No
// network: each event the game hands over is recorded in order, with its category and its fields,
// and can be read back by the host (Events) or cleared (ResetState).
using System.Collections.Generic;
using UnityEngine;

public static class Analytics
{
	public class Event
	{
		public string category;
		public Dictionary<string, object> fields;
	}

	/// <summary>Host side: every event handed over, in order.</summary>
	public static readonly List<Event> Events = new List<Event>();

	public static void Submit(string category, Dictionary<string, object> fields)
	{
		Events.Add(new Event { category = category, fields = new Dictionary<string, object>(fields) });
		Debug.Log("[analytics] " + category + " " + string.Join(", ", Describe(fields)));
	}

	/// <summary>Host call for tests: forgets the recorded events.</summary>
	public static void ResetState()
	{
		Events.Clear();
	}

	static IEnumerable<string> Describe(Dictionary<string, object> fields)
	{
		foreach (KeyValuePair<string, object> f in fields) yield return f.Key + "=" + f.Value;
	}
}
