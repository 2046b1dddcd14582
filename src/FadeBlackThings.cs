using UnityEngine;

/// <summary>
/// Fades the alpha of its renderer's colour to black (fadeOut false) or to clear (fadeOut true)
/// over the given seconds; it runs on real time, so it also fades while the game is paused.
/// </summary>
public class FadeBlackThings : MonoBehaviour
{
	float	startAlpha, targetAlpha, startTime, duration;
	bool	fading;
	
	public void Init(bool fadeOut, float seconds)
	{
		startAlpha	=	renderer.material.color.a;
		targetAlpha	=	fadeOut ? 0 : 1;
		startTime	=	Time.realtimeSinceStartup;
		duration	=	seconds;
		fading		=	true;
	}
	
	void Update()
	{
		if(!fading)
			return;
		
		float	t	=	duration > 0 ? (Time.realtimeSinceStartup - startTime) / duration : 1;
		Color	c	=	renderer.material.color;
		c.a						=	Mathf.Lerp(startAlpha, targetAlpha, t);
		renderer.material.color	=	c;
		fading					=	t < 1;
	}
}
