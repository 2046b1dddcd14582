using UnityEngine;
using System.Collections;

public partial class IngameUI
{
	public	float	animSpeed		=	1;
	public	bool	paused;
	
	bool			touchToContinueIs;
	
	static	readonly	Color	normalColor	=	new Color(1, 1, 0, 1);
	
	// The goo counter flashes green or red and turns back to its normal yellow; a newer call
	// (a higher currentCoroutineNr) takes over.
	IEnumerator GooBoostColor(int nr)
	{
		yield return	StartCoroutine(FadeCountColor(nr, Color.green));
		yield return	StartCoroutine(FadeCountColor(nr, normalColor));
	}
	
	IEnumerator GotNormalColor(int nr)
	{
		yield return	StartCoroutine(FadeCountColor(nr, normalColor));
	}
	
	IEnumerator GooLooseColor(int nr)
	{
		yield return	StartCoroutine(FadeCountColor(nr, Color.red));
		yield return	StartCoroutine(FadeCountColor(nr, normalColor));
	}
	
	IEnumerator FadeCountColor(int nr, Color target)
	{
		Color	start	=	gooCountMat.color;
		for(float t = 0; t < 1; t += Time.deltaTime * animSpeed * 2)
		{
			if(currentCoroutineNr != nr)
				yield break;
			gooCountMat.color	=	Color.Lerp(start, target, t);
			yield return	null;
		}
		if(currentCoroutineNr == nr)
			gooCountMat.color	=	target;
	}
	
	/// <summary>
	/// Moves the item from startPos to newPos in duration seconds, through MoveText's 30 steps.
	/// </summary>
	IEnumerator MoveFadeLoop(Transform movingItem, Vector3 startPos, Vector3 newPos, float duration)
	{
		float	iterations	=	0;
		while(iterations < 30)
		{
			iterations	=	Mathf.Min(30, iterations + 30 * Time.deltaTime / duration);
			MoveText(movingItem, iterations, newPos, startPos);
			yield return	null;
		}
	}
}
