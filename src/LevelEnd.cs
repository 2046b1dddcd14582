/*
 * Ends a level. Start records the player's running stats as baselines. Solved, called on a
 * gooPartA trigger or directly, sets the level's levelState_ flag, sends LEVEL_SUCCESS and adds a
 * score built from the stat gains since Start. SolvedLastLevel does the same bookkeeping, then
 * pulls the camera back, disables BackgroundCam and drops two layers from the culling mask. It
 * also submits the score and starts the outro and a camera move toward lookAtTarget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelEnd : MonoBehaviour
{
	public	float	timeUntilFadeOut;
	public	float	timeForFadeOut;
	
	/// <summary>
	/// Static guard against repeat triggers; Start resets it for each level.
	/// </summary>
	public static bool reachedLevelEnd = false;

	float previousDistanceRolled;
	int previousJumped;
	int previousGrassEaten;
	int previousDebris;
	
	void Start()
	{
		// Baselines: the score uses each stat's gain since this moment.
		previousDistanceRolled = UnparsedPrefs.GetFloat("distanceRolled");
		previousJumped = UnparsedPrefs.GetInt("timesJumped");
		previousGrassEaten = UnparsedPrefs.GetInt("PlatsEaten");
		previousDebris = UnparsedPrefs.GetInt("debrisCreated");
		reachedLevelEnd = false;
	}
	
	// a goo of the swarm reaching the level end solves the level
	void OnTriggerEnter(Collider col)
	{
		if(reachedLevelEnd || col.tag != "gooPartA")	return;
		Solved("end");
	}

	public	void Solved(string missionSolvedUdid)
	{
		SystemInit	sysInit	=	(SystemInit)FindObjectOfType(typeof(SystemInit));
		
		// While the intro should play, the call is ignored and reachedLevelEnd stays false, so a
		// later trigger can still solve the level.
		if(sysInit.introSouldBePlayed)
		{
			return;
		}
		reachedLevelEnd	=	true;
		
		
		// Level N is stored under levelState_ N - 1: LevelPlaying 5 writes levelState_4.
		EncryptedPlayerPrefs.SetBool("levelState_" + (UnparsedPrefs.GetInt("LevelPlaying") - 1), true);
		sysInit.analytics.SendAnalytic(Analytic.analyzed_events.LEVEL_SUCCESS);
		
		ScoreManager.AddNewScore(LevelButton.levelNrPlaying - 1, 0,
			GameCenterScript.DIFFERENCE_CONSTANT + (PlayerPrefs.GetFloat("distanceRolled") - previousDistanceRolled),
			PlayerPrefs.GetInt("timesJumped") - previousJumped,
			PlayerPrefs.GetInt("PlatsEaten") - previousGrassEaten,
			PlayerPrefs.GetInt("debrisCreated") - previousDebris); // no time submitted
		
	}

	public	void SolvedLastLevel(string missionSolvedUdid,Transform camLerpTo, Transform lookAtTarget)
	{
		SystemInit	sysInit						=	(SystemInit)FindObjectOfType(typeof(SystemInit));
		GameCenterScript	gameCenterScript	=	sysInit.gameCenterScript;
		
		EncryptedPlayerPrefs.SetBool("levelState_" + (UnparsedPrefs.GetInt("LevelPlaying") - 1), true);
		
		
		ScoreManager.AddNewScore(LevelButton.levelNrPlaying - 1, 0,
			GameCenterScript.DIFFERENCE_CONSTANT + (PlayerPrefs.GetFloat("distanceRolled") - previousDistanceRolled),
			PlayerPrefs.GetInt("timesJumped") - previousJumped,
			PlayerPrefs.GetInt("PlatsEaten") - previousGrassEaten,
			PlayerPrefs.GetInt("debrisCreated") - previousDebris); // no time submitted
		camLerpTo.position	=	camLerpTo.position - 20*camLerpTo.forward;
		foreach(Camera cam in Camera.allCameras)
		{
			if(cam.name == "BackgroundCam")
			{
				cam.enabled	=	false;
			}
		}


		// Takes the fog-grass and first-terrain layers out of the mask.
		mainCameraUse.ActiveCam.cullingMask	=	mainCameraUse.ActiveCam.cullingMask & ~(1 << (int)GameObjectLayers.Mask.FOG_GRASS) & ~(1 << (int)GameObjectLayers.Mask.FIRST_TERRAIN);
		//now see whole world
		SceneLoading.loadNewLevel	=	true;
		gameCenterScript.SubmitScore(missionSolvedUdid, LevelButton.levelNrPlaying);
		// The decrement comes after the submit and before FadeOutroIn, which submits again and
		// checks the lowered number for 20. A level 21 here therefore makes it schedule
		// LEVEL_COMPLETE.
		LevelButton.levelNrPlaying--;
		mainCameraUse.UI.FadeOutroIn("end");
		
		StartCoroutine(LerpToLookAtBuildingWholeTimeUntilEnd(timeUntilFadeOut, camLerpTo, lookAtTarget));
	}

	IEnumerator LerpToLookAtBuildingWholeTimeUntilEnd(float lerpTime, Transform camLerpTo, Transform lookAtTarget)
	{
		// A zero time becomes 1 s, so the division below stays finite.
		if(lerpTime == 0.0f)
			lerpTime = 1.0f;
		
		float	value	=	0;
		// start lies another 20 units back, 40 units behind camLerpTo's position before
		// SolvedLastLevel moved it.
		Vector3	start	=	camLerpTo.position - 20*camLerpTo.forward;
		
		while(true)
		{
			value	+=	Time.deltaTime / lerpTime;
			
			// The loop leaves once value reaches 1, after lerpTime seconds, without a final step.
			if(value >= 1.0f)	break;
			camLerpTo.rotation	=
				Quaternion.Slerp(camLerpTo.rotation, Quaternion.LookRotation((lookAtTarget.position - camLerpTo.position).normalized, Vector3.up), value);

			camLerpTo.position	=	Vector3.Slerp(start, camLerpTo.position, value);
			yield return	null;
		}
	}
}
