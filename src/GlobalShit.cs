using UnityEngine;
using System.Collections;

/// <summary>
/// Shared helper coroutines.
/// </summary>
public static class GlobalShit
{
	/// <summary>
	/// Measures how fast tr moves away from startPos over the given frames and draws that velocity
	/// in the given colour.
	/// </summary>
	public static IEnumerator MeasureGooVelcoity(Transform tr, Vector3 startPos, int frames, Color col)
	{
		float	startTime	=	Time.time;
		for(int i = 0; i < frames; i++)
			yield return	null;
		
		Vector3	velocity	=	(tr.position - startPos) / Mathf.Max(Time.time - startTime, 0.001f);
		Debug.DrawRay(startPos, velocity, col, 1);
	}
}
