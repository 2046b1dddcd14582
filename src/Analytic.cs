using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends the game's level events to the analytics service.
/// </summary>
public class Analytic : MonoBehaviour
{
	public enum analyzed_events
	{
		LEVEL_COMPLETE,
		LEVEL_SUCCESS
	}
	
	/// <summary>
	/// The event carries its name and the level being played.
	/// </summary>
	public void SendAnalytic(analyzed_events analyzedEvent)
	{
		Dictionary<string, object>	fields	=	new Dictionary<string, object>();
		fields.Add("event_id", analyzedEvent.ToString());
		fields.Add("level", LevelButton.levelNrPlaying);
		
		Analytics.Submit("design", fields);
	}
}
