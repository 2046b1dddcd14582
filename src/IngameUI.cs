/*
 * Runs the in-level interface: the goo counter, and the intro with widescreen bars, level title
 * and a blinking continue text over a black screen that then fades away. It also handles the pause
 * toggle and a touch-control overlay with an animated pointer, and forwards mission and score
 * progress to system.gameCenterScript. Init must run first, because the other methods use the
 * system, text mesh and materials it caches. currentCoroutineNr is shared state: GooBoost,
 * GooNormal, GooLoose and FadeIntroIn raise it, and ControlOverlayFade compares its own saved
 * number with it to decide when to play its next pointer round. The intro chain runs FadeIntroIn,
 * then FadeOut, then DeleteObjects, which moves the player to the start checkpoint.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class IngameUI : MonoBehaviour
{
	public	Camera				uiCam;
	public	GameObject			fadeBlackObject;
	public	GameObject			gooCountBackground;
	public	GameObject			pause;
	public	AudioClip			soundGooPlusUI;
	public	AudioClip			soundGooMinusUI;
	public	Inlay				inlay;
	public	IngamePause			ingamePause;
	
	public	GameObject			gooCount;
	private	TextMesh			gooCountTm;
	private	Material			gooCountMat;
	
	public	GameObject			intro;
	public	Transform			wideScreenTop;
	public	Transform			wideScreenBottom;
	public	Transform			levelTitle;
	public	Transform			continueText;
	
	private	SystemInit			system;
	
	public	Transform			touchOverlay;
	public	Transform			touchPoint;
	public	float				maxDistForPoint;
	
	private	Material			touchOverlayMat;
	/// <summary>
	/// Resting height of the touch overlay, taken in Init; ShowTouchControlOverlay starts the
	/// overlay 8 units higher and ControlOverlayFade lowers it back to this.
	/// </summary>
	private	float				touchOverlayPosY;
	
	private	bool				removeTouchOverlay				=	false;
	
	/// <summary>
	/// SetIntro resets it to 1; the Goo methods raise it and hand the new value to the coroutine
	/// they start.
	/// </summary>
	private	int					currentCoroutineNr				=	1;
	/// <summary>
	/// Counts TutorialHintDisapear calls; every third one grants a GooBoost and restarts the count.
	/// </summary>
	private	int					tutorialHintCount				=	0;
	
	public	void Init(SystemInit sys)
	{
		system	=	sys;
		
		wideScreenTop.GetComponent<Renderer>().material		=	system.backGraphs.iconMat;
		wideScreenBottom.GetComponent<Renderer>().material	=	system.backGraphs.iconMat;
		inlay.ActivateIngame();
		
		//GOO UI
		gooCountTm	=	gooCount.GetComponent<TextMesh>();
		gooCountMat	=	system.backGraphs.iconMat;
		// Shows 0 on the counter; this needs gooCountTm set on the line before.
		GooPlus(0);
		// Every Init starts the level with all 15 skill flags cleared.
		system.skillsHarvested	=	new bool[15]
		{
			false, false, false, false, false, false, false, false, false, false, false,
			false, false, false, false
		};

		touchOverlayMat	=	sys.backGraphs.touch_overlay;
		touchOverlayPosY	=	touchOverlay.localPosition.y;
	}
	
	public void SetIntro(string levelName, bool showIntro = true)
	{
		if(!showIntro)
		{
			wideScreenBottom.gameObject.SetActive(false);
			wideScreenTop.gameObject.SetActive(false);
			levelTitle.gameObject.SetActive(false);
			continueText.gameObject.SetActive(false);
			return;
		}
		
		currentCoroutineNr	=	1;
		
		// Leaves bands for the widescreen bars: the view starts 1/18 (about 0.056) up the screen
		// and covers 9/10 of its height, so its top edge sits near 0.956.
		mainCameraUse.ActiveCam.rect	=	new Rect(0, 1f/18f, 1, 9f/10f);
		
		// levelNames is indexed by the LevelPlaying preference, so it needs an entry for each
		// level number played.
		levelTitle.GetComponent<Renderer>().material	=	system.backGraphs.levelNames[UnparsedPrefs.GetInt("LevelPlaying")];
		
		// Bars and title start at plus or minus 4.5; FadeIntroIn later moves them using positions
		// taken from screenRatioSwitches.
		wideScreenTop.localPosition		=	new Vector3(0, 4.5f,	0);
		levelTitle.localPosition		=	new Vector3(0, 4.5f,	0);
		
		wideScreenBottom.localPosition	=	new Vector3(0, -4.5f,	0);
		continueText.localPosition		=	new Vector3(0, -4.5f,	0);
		
		gameObject.SetActive(true);
		
		// Opaque black, so FadeOut can reduce alpha from there.
		fadeBlackObject.GetComponent<Renderer>().material.color	=	Color.black;
	}
	
	public void FadeIntro()
	{
		StartCoroutine(FadeIntroIn());
	}
	
	/// <summary>
	/// Submits the score for the current level number; only number 20 also sends LEVEL_COMPLETE,
	/// six seconds later through LevelPassed.
	/// </summary>
	public void FadeOutroIn(string udid)
	{
		system.gameCenterScript.SubmitScore(udid, LevelButton.levelNrPlaying);
		if (LevelButton.levelNrPlaying == 20)
		{
			StartCoroutine(LevelPassed(6.0f));
		}
	}
	
	
	public void GooBoost()
	{
		// Raising the counter first gives the started coroutine the newest number.
		currentCoroutineNr++;
		mainCameraUse.System.sound.GLBMPlaySound(soundGooPlusUI);
		StartCoroutine(GooBoostColor(currentCoroutineNr));
	}
	
	public void GooNormal()
	{
		currentCoroutineNr++;
		StartCoroutine(GotNormalColor(currentCoroutineNr));
	}
	
	public void GooLoose()
	{
		currentCoroutineNr++;
		mainCameraUse.System.sound.GLBMPlaySound(soundGooMinusUI);
		StartCoroutine(GooLooseColor(currentCoroutineNr));
	}
	
	public void GooPlus(int count)
	{
		gooCountTm.text		=	count.ToString();
		
	}
	
	public void GooMinus(int count)
	{
		gooCountTm.text		=	count.ToString();
		
	}
	
	public void MissionGotSolved(string udid)
	{
		// Linear scan: each index whose udid matches gets a progress submit, so duplicate udids
		// submit more than once and an unknown udid submits nothing.
		for(int x = 0; system.achievementUdids.Length > x; x++)
		{
			if(system.achievementUdids[x] == udid)
			{
				system.gameCenterScript.SubmitNewProgress(x);
			}
		}
	}
	
	public void MissionPartialSolved(string udid, int collectedNr)
	{
		for(int x = 0; system.achievementUdids.Length > x; x++)
		{
			if(system.achievementUdids[x] == udid)
			{
				system.gameCenterScript.SubmitNewProgress(x, collectedNr);
			}
		}
	}
	
	public void MissionGotLost(string udid)
	{
	}
	
	public void StartAllOver(int gooCount)
	{
		gooCountTm.text						=	gooCount.ToString();
		system.backGraphs.iconMat.color		=	normalColor;
	}
	
	public void ShowTouchControlOverlay(Vector3 posToShow)
	{
		touchOverlay.GetComponent<Renderer>().material	=	touchOverlayMat;
		touchOverlay.GetComponent<Renderer>().enabled	=	true;
		touchPoint.GetComponent<Renderer>().enabled	=	true;
		
		touchOverlay.localPosition	=	new Vector3(0, touchOverlayPosY + 8, 0);
		
		StartCoroutine(ControlOverlayFade(posToShow));
	}
	
	/// <summary>
	/// Maps a world position to the pointer's offset from the player, scaled by 4 times the ratio
	/// of the orthographic size to 3.25 and kept within max. Example: with size 3.25 the factor is
	/// 1, and a maxDistForPoint of 180 gives max 4. An offset of 0.25 grows to 1 and, being under
	/// max minus 1, is scaled by (1 + 1) / 4 to 0.5. An offset of 2 grows to 8 and is cut to 4.
	/// </summary>
	public void SetTouchPointPos(Vector3 pos)
	{
		pos	-=	mainCameraUse.PlayerTr.position;
		
		float	factor	=	mainCameraUse.ActiveCam.orthographicSize / 3.25f;
		
		pos	*=	4 * factor;
		
		float	max	=	maxDistForPoint * factor / 45;
		float	dist	=	pos.magnitude;
		
		if(dist > max)
		{
			pos	=	max * pos.normalized;
		}
		else if(dist + 1 < max)
		{
			pos	*=	(dist + 1) / max;
		}
		
		touchPoint.localPosition	=	pos;
	}
	
	public void RemoveTouchControlOverlay()
	{
		// Only sets a flag; the loops in ControlOverlayFade read it and start the fade-out, and
		// each new fade clears it again.
		removeTouchOverlay	=	true;
	}
	
	/// <summary>
	/// Toggles pause. The first call mutes the camera's listener, spawns a copy of the pause object
	/// and sets timeScale to 0, which also stops scaled-time waits such as WaitForSeconds. The next
	/// call restores both and calls RestartGame on each IngamePause found.
	/// </summary>
	public void ShowPause()
	{
		if(!paused)
		{
			mainCameraUse.ActiveCam.gameObject.GetComponent<AudioListener>().enabled	=	false;
			UnityEngine.Object.Instantiate(pause, pause.transform.position, pause.transform.rotation);
			
			Time.timeScale			=	0;
			
			paused					=	true;
		}
		else
		{
			AudioListener	al	=	mainCameraUse.ActiveCam.GetComponent<AudioListener>();
			
			if(al != null)	al.enabled	=	true;
			
			Time.timeScale			=	1;
			paused					=	false;
			
			foreach(IngamePause ip in FindObjectsOfType(typeof(IngamePause)))
			{
				ip.RestartGame();
			}
		}
	}
	
	public void ShowControllerDisconnected()
	{
	}
	
	public	void	TutorialHintDisapear()
	{
		tutorialHintCount++;
		if(tutorialHintCount == 3)
		{
			GooBoost();
			tutorialHintCount	=	0;
		}
	}
	
	public	void	Disable()
	{
		gameObject.SetActive(false);
	}
	
	// COROUTINES
	
	IEnumerator LevelPassed(float delay)
	{
		yield return	new WaitForSeconds(delay);
		system.analytics.SendAnalytic(Analytic.analyzed_events.LEVEL_COMPLETE);
	}
	
	IEnumerator FadeIntroIn()
	{
		float	dur		=	1.3f;
		// Index 1 of screenRatioSwitches serves the camera named MainCam_569, and index 0 serves
		// any other camera.
		int	index	=	mainCameraUse.ActiveCam.name == "MainCam_569" ? 1 : 0;
		ScreenRatioSwitch[]	srss	=	system.screenRatioSwitches;
		
		
		Vector3	newTop		=	srss[index].ingameTopOriPos;
		Vector3	startTop	=	srss[index].ingameTopOriPos;
		// Each part starts 4 units beyond its resting position: the top bar and title above it,
		// the bottom bar below it.
		startTop.y				+=	4;
		
		yield return	StartCoroutine(MoveFadeLoop(wideScreenTop, startTop, newTop, dur));
		
		currentCoroutineNr++;
		
		Vector3	newLevelTitle		=	srss[index].ingameLevelPos;
		Vector3	startLevelTitle		=	srss[index].ingameLevelPos;
		startLevelTitle.y			+=	4;
		// The title's move is not awaited, so it runs alongside the bottom bar's.
		StartCoroutine(MoveFadeLoop(levelTitle, startLevelTitle, newLevelTitle, dur));
		
		Vector3	newBot		=	srss[index].ingameBottomOriPos;
		Vector3	startBot	=	srss[index].ingameBottomOriPos;
		startBot.y				-=	4;
		
		yield return	StartCoroutine(MoveFadeLoop(wideScreenBottom, startBot, newBot, dur));
		
		// BlinkTiming with 0 starts the continue-text blink, which keeps rescheduling itself every
		// 0.4 s; the fade then starts while this coroutine waits 1.7 s.
		yield return	StartCoroutine(BlinkTiming(0.0f));
		currentCoroutineNr++;
		StartCoroutine(FadeOut(1.5f));
		yield return	new WaitForSeconds(1.7f);
	}
	
	IEnumerator BlinkTiming(float timeTouch)
	{
		yield return	new WaitForSeconds(timeTouch);
		BlinkTouchToContinue();
	}
	
	void MoveText(Transform movingItem, float iterations, Vector3 newPos, Vector3 startPos)
	{
		// iterations counts up to 30 for the full move; Lerp clamps anything past that to newPos.
		movingItem.localPosition	=	Vector3.Lerp(startPos, newPos, iterations / 30);
	}
	
	void BlinkTouchToContinue()
	{
		if(touchToContinueIs)
		{
			// Hidden by moving it 100 units down rather than by disabling it.
			continueText.FindInChilds("IngameTouchToContinue").localPosition	=	new Vector3(0, -100, 0);
			touchToContinueIs															=	false;
		}
		else
		{
			continueText.FindInChilds("IngameTouchToContinue").localPosition	=	Vector3.zero;
			touchToContinueIs															=	true;
		}
		StartCoroutine(BlinkTiming(0.4f));
	}
	
	IEnumerator FadeOut(float duration)
	{
		Material	blackMat	=	fadeBlackObject.GetComponent<Renderer>().material;
		Color		alpha		=	blackMat.color;
		float		iterations	=	0.0f;
		
		// Alpha drops by the same step as iterations grows, so the black is clear when iterations
		// reaches 1, after 1 / duration seconds.
		while(iterations < 1)
		{
			iterations		+=	Time.deltaTime * duration;
			alpha.a			-=	Time.deltaTime * duration;
			
			blackMat.color	=	alpha;
			
			yield return	null;
		}
		
		// Once the black is clear, the intro objects are removed at once.
		StartCoroutine(DeleteObjects(0.0f));
	}
	
	IEnumerator DeleteObjects(float t)
	{
		yield return	new WaitForSeconds(t);
		// Every object named IngameIntro is destroyed, wherever it sits.
		foreach(GameObject g in FindObjectsOfType(typeof(GameObject)) as GameObject[])
		{
			if(g.name == "IngameIntro")
			{
				Destroy(g);
			}
		}
		// Cleared here, so LevelEnd.Solved stops ignoring a reached level end only once the intro
		// is gone.
		system.introSouldBePlayed	=	false;
		
		// Generated maps always clear both tutorial parts. Otherwise a set bool stored under the
		// level number keeps both parts, level 11 clears part 1, and level 10 clears parts 1 and
		// 2. Both paths then send the player to the start checkpoint.
		if(RandomLevelBuilder.mapGenerating)
		{
			EncryptedPlayerPrefs.SetBool("tutorialPart" + 1, false);
			EncryptedPlayerPrefs.SetBool("tutorialPart" + 2, false);
			mainCameraUse.PlayerMotor.MoveToStartCheckpoint();
		}
		else
		{
			if(EncryptedPlayerPrefs.GetBool("" + UnparsedPrefs.GetInt("LevelPlaying")))
			{
				
			}
			else if(UnparsedPrefs.GetInt("LevelPlaying") == 11)
			{
				EncryptedPlayerPrefs.SetBool("tutorialPart" + 1, false);
			}
			else if(UnparsedPrefs.GetInt("LevelPlaying") == 10)
			{
				EncryptedPlayerPrefs.SetBool("tutorialPart" + 2, false);
				EncryptedPlayerPrefs.SetBool("tutorialPart" + 1, false);
			}
			
			mainCameraUse.PlayerMotor.MoveToStartCheckpoint();
		}
	}
	
	IEnumerator ControlOverlayFade(Vector3 posToGo)
	{
		// dur scales every step below. Example: animSpeed 270 gives dur 10, so alpha rises by 15
		// each frame during the fade-in, and each 30-step pointer move takes 3 s.
		float	dur			=	animSpeed / 27;
		float	iterations	=	0;
		removeTouchOverlay	=	false;
		int	myCoroutineNr	=	currentCoroutineNr;
		Color	alpha		=	touchOverlayMat.color;
		Vector3	defaultPos	=	touchOverlay.localPosition;
		touchPoint.GetComponent<Renderer>().enabled	=	false;
		
		// The fade-in ends when alpha passes 0.99, when removal is requested, or when the overlay
		// has come down to its resting height.
		while(alpha.a < 0.99f && !removeTouchOverlay && defaultPos.y > touchOverlayPosY)
		{
			iterations			+=	Time.deltaTime * 2 * dur;
			alpha.a				+=	dur * 1.5f;
			
			touchOverlayMat.color	=	alpha;
			
			defaultPos.y		-=	0.5f * dur / 2;
			defaultPos.z		+=	0.5f * dur / 2;
			
			touchOverlay.localPosition	=	defaultPos;
			
			yield return	new WaitForEndOfFrame();
		}
		// The overlay is then snapped to its exact resting height.
		defaultPos.y	=	touchOverlayPosY;
		// InverseTransformDirection applies only the camera's rotation to the pointer's world
		// position; the result is the start of each pointer run.
		Vector3	startPos	=	Camera.main.transform.InverseTransformDirection(touchPoint.position);
		
		touchOverlay.localPosition	=	defaultPos;
		touchPoint.GetComponent<Renderer>().enabled	=	true;
		
		while(true)
		{
			// Waits while another coroutine number is current, until removal is requested; Goo*
			// calls raise currentCoroutineNr and so change whose turn it is.
			while(currentCoroutineNr != myCoroutineNr && alpha.a > 0.99f && !removeTouchOverlay)
			{
				yield return	new WaitForSeconds(0.1f);
			}
			
			if(alpha.a <= 0.99f || removeTouchOverlay)
			{
				// A removal request, or a fade-in that ended at 0.99 or below, leads to the fade-out,
				// which speeds the exit up threefold.
				dur	*=	3;
				break;
			}
			
			// One run moves the pointer from startPos to posToGo, or to (0, 0, 30) when posToGo is
			// zero, over 30 / dur seconds, holds for 1 s, then moves it back.
			while(iterations < 30 && !removeTouchOverlay)
			{
				if(posToGo != Vector3.zero)
				{
					Vector3	localPosToGo	=	Camera.main.transform.InverseTransformDirection(posToGo);
					SetTouchPointPos(Vector3.Lerp(startPos, localPosToGo, iterations / 30));
					
				}
				else
				{
					SetTouchPointPos(Vector3.Lerp(startPos, new Vector3(0, 0, 30), iterations / 30));
				}
				
				iterations	+=	Time.deltaTime * dur;
				yield return	new WaitForEndOfFrame();
			}
			iterations	=	0;
			
			while(iterations < 1 && !removeTouchOverlay)
			{
				yield return	new WaitForEndOfFrame();
				
				iterations	+=	Time.deltaTime * 1.0f;
			}
			iterations	=	0;
			
			while(iterations < 30 && !removeTouchOverlay)
			{
				if(posToGo != Vector3.zero)
				{
					Vector3	localPosToGo	=	Camera.main.transform.InverseTransformDirection(posToGo);
					SetTouchPointPos(Vector3.Lerp(localPosToGo, startPos, iterations / 30));
					
				}
				else
				{
					SetTouchPointPos(Vector3.Lerp(new Vector3(0, 0, 30), startPos, iterations / 30));
				}
				
				iterations	+=	Time.deltaTime * dur;
				yield return	new WaitForEndOfFrame();
			}
			iterations	=	0;
			// After a run the saved number is one ahead of the counter: with both at 3, it becomes
			// 4. The wait above then holds the pointer until a Goo call or FadeIntroIn raises the
			// counter to 4, so each such raise allows one more run.
			myCoroutineNr++;
		}
		
		iterations				=	0;
		
		// The fade-out lowers alpha by the tripled dur each frame while moving the overlay up and
		// toward negative z by 10 units per second; afterwards both renderers are hidden.
		while(alpha.a > 0.0f)
		{
			iterations			+=	Time.deltaTime * dur;
			alpha.a				-=	dur;
			
			Vector3	animationPos		=	new Vector3(0, 1, -1) * 10 * Time.deltaTime;
			touchOverlayMat.color		=	alpha;
			
			defaultPos.y				+=	animationPos.y;
			defaultPos.z				+=	animationPos.z;
			touchOverlay.localPosition	=	defaultPos;
			
			yield return	new WaitForEndOfFrame();
		}
		touchOverlay.GetComponent<Renderer>().enabled	=	false;
		touchPoint.GetComponent<Renderer>().enabled	=	false;
	}
}
