/*
 * Shows up to three tutorial slides over a running level, one at a time, each closed by a key
 * press. Init caches the materials and the level number and starts CheckTutorials. CheckTutorials
 * does nothing if any entry of the saved IntroductionDeactivated array is set; otherwise it picks
 * the level's slide list from LevelTutorialInfo. Each slide is drawn on renderers found under the
 * main camera, and the coroutine then sets ready and waits. Update calls Stop on a key press,
 * which clears ready so the coroutine hides the slide and rolls for the next one.
 */
using UnityEngine;
using System.Collections;

public class IngameTutorials : MonoBehaviour
{
	public	Texture2D[]			slides;
	/// <summary>
	/// Level number read from LevelButton.levelNrPlaying in Init; CheckTutorials maps 1 to 16 to a
	/// slide list.
	/// </summary>
	private	int					le;
	private	Material			mat;
	private	Material			touchToContinueMat;
	/// <summary>
	/// Set only after a slide has shown for 0.5 s, so a press made before that cannot close it;
	/// Stop clears it.
	/// </summary>
	private	bool				ready				=	false;
	private	SystemInit			system;
	
	public void Init(SystemInit sys, float delay)
	{
		system	=	sys;
		
		mat					=	sys.backGraphs.tutorialPics[0];
		touchToContinueMat	=	sys.reusableMaterials.touch_to_continue;

		le				=	LevelButton.levelNrPlaying;
		
		StartCoroutine(CheckTutorials(delay));
	}
	
	void Update()
	{
		if(ready && Input.anyKeyDown)
		{
			Stop();
		}
	}
	
	IEnumerator CheckTutorials(float delay)
	{
		// One flag per slide number, indexed by the values in the LevelTutorialInfo lists, so
		// those values must stay below its length.
		bool[]	deactivated	=	EncryptedPlayerPrefs.GetBoolArray("IntroductionDeactivated");
		// If any flag is set, no tutorial runs in this level at all.
		foreach(bool bo in deactivated)	if(bo)	yield break;

		yield return	new WaitForSeconds(delay);
		
		int[]	numbers	=	null;
		
		if(le == 1)
		{
			numbers	=	LevelTutorialInfo.tuto1;
			EncryptedPlayerPrefs.SetBool("IntroductionDeactivated", true);
		}
		else if(le == 2)
		{
			numbers	=	LevelTutorialInfo.tuto2;
			EncryptedPlayerPrefs.SetBool("IntroductionDeactivated", true);
		}
		else if(le == 3)
		{
			numbers	=	LevelTutorialInfo.tuto3;
		}
		else if(le == 4)
		{

			numbers	=	LevelTutorialInfo.tuto4;
		}
		else if(le == 5)
		{
			numbers	=	LevelTutorialInfo.tuto5;
		}
		else if(le == 6)
		{
			numbers	=	LevelTutorialInfo.tuto6;

		}
		else if(le == 7)
		{
			numbers	=	LevelTutorialInfo.tuto7;

		}
		else if(le == 8)
		{
			numbers	=	LevelTutorialInfo.tuto8;

		}
		else if(le == 9)
		{
			numbers	=	LevelTutorialInfo.tuto9;

		}
		else if(le == 10)
		{
			numbers	=	LevelTutorialInfo.tuto10;

			EncryptedPlayerPrefs.SetBool("" + le, false);
		}
		else if(le == 11)
		{
			numbers	=	LevelTutorialInfo.tuto11;

			EncryptedPlayerPrefs.SetBool("" + le, false);
		}
		else if(le == 12)
		{
			numbers	=	LevelTutorialInfo.tuto12;
		}
		else if(le == 13)
		{
			numbers	=	LevelTutorialInfo.tuto13;
		}
		else if(le == 14)
		{
			numbers	=	LevelTutorialInfo.tuto14;
		}
		else if(le == 15)
		{
			numbers	=	LevelTutorialInfo.tuto15;
		}
		else if(le == 16)
		{
			numbers	=	LevelTutorialInfo.tuto16;
		}
		
		// Levels outside 1 to 16 have no list and end here.
		if(numbers == null)	yield break;
		
		IngameSchwarm[] swarms	=	FindObjectsOfType(typeof(IngameSchwarm)) as IngameSchwarm[];
		
		foreach(IngameSchwarm swarm in swarms)
		{
			swarm.PointToTutorialObject();
		}
		
		//explain 3 hints in this level
		int	hintCount	=	0;
		
		float lowProbability = 100.0f;
		while(hintCount <= 2)
		{
			// The chance to stop rises each round: threshold is 50, then 62.5, then 75, so a roll
			// of 50 or less ends the series at the first round, 62 or less at the second and 75 or
			// less at the third.
			float	threshold	=	lowProbability * 0.5f;
			
			float	roll	=	Mathf.CeilToInt(Random.value * 100f);
			
			if(roll <= threshold)
			{
				yield break;
			}
			
			bool	found	=	false;
			int	slideNr	=	0;
			int	titleNr	=	0;
			
			for(int i = 0; i < numbers.Length; i++)
			{
				int	number	=	numbers[i];
				if(!deactivated[number])
				{
					slideNr	=	number;
					// Random.Range with int bounds excludes 4, so titleNr is 0 to 3 and picks
					// tutorialPics 1 to 4; index 0 is the background material cached in Init.
					titleNr	=	Random.Range(0, 4);
					found	=	true;
					// Marking the number in this array makes the next round take the following
					// unseen number from the list.
					deactivated[number]	=	true;
					break;
				}
			}
			
			if(!found)	yield break;
			
			GameObject	slideUI	=	Camera.main.transform.FindInChilds("TutorialSlide").gameObject;
			// Slide numbers are one-based: number 1 shows slides[0].
			slideUI.GetComponent<Renderer>().material.mainTexture	=	slides[slideNr - 1];
			
			GameObject	title	=	slideUI.transform.FindInChilds("TutorialTitle").gameObject;
			title.GetComponent<Renderer>().material	=	system.backGraphs.tutorialPics[titleNr + 1];
			title.GetComponent<Renderer>().enabled	=	true;
			
			
			GameObject	tutorialBackground	=	Camera.main.transform.FindInChilds("IngameTutorial").gameObject;
			tutorialBackground.GetComponent<Renderer>().material	=	mat;
			tutorialBackground.GetComponent<Renderer>().enabled	=	true;
			
			slideUI.transform.FindInChilds("TouchToContinue").GetComponent<Renderer>().material	=	touchToContinueMat;
			slideUI.transform.FindInChilds("TouchToContinue").GetComponent<Renderer>().enabled	=	true;
			
			yield return	new WaitForSeconds(0.5f);
			
			ready	=	true;
			
			// Holds here every frame until Stop, driven by Update's key check, clears ready.
			while(ready)
			{
				yield return	new WaitForEndOfFrame();
			}
			
			yield return	new WaitForSeconds(0.1f);
			
			yield return	new WaitForEndOfFrame();
			
			tutorialBackground.GetComponent<Renderer>().enabled		=	false;
			title.GetComponent<Renderer>().enabled	=	false;
			slideUI.transform.FindInChilds("IngameTutorial").GetComponent<Renderer>().enabled	=	false;
			slideUI.transform.FindInChilds("TouchToContinue").GetComponent<Renderer>().enabled	=	false;
			
			
			// Each shown slide counts once and raises lowProbability by 25, so the next round is
			// more likely to stop.
			hintCount++;
			lowProbability +=	25.0f;
		}
	}

	void Stop()
	{
		ready	=	false;
	}
}
