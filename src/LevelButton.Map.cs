using UnityEngine;
using System.Collections;

public partial class LevelButton
{
	/// <summary>
	/// The level being played, kept in the plain "LevelPlaying" pref that the ingame parts read.
	/// </summary>
	public static int levelNrPlaying
	{
		get	{ return UnparsedPrefs.GetInt("LevelPlaying"); }
		set	{ PlayerPrefs.SetInt("LevelPlaying", value); }
	}
	
	/// <summary>
	/// The screen is narrower than the reference aspect (a 16:9 display).
	/// </summary>
	bool i169
	{
		get	{ return mainCameraUse.ActiveCam.aspect < EmptyLoadingScene.Dimensions.refAspectX / EmptyLoadingScene.Dimensions.refAspectY; }
	}
	
	bool y169active
	{
		get	{ return i169; }
	}
	
	/// <summary>
	/// Waits delay, then draws the way over its share of lineDurationToAppear by sliding its
	/// texture in; reversed, it slides the texture out again.
	/// </summary>
	IEnumerator LineDrawing(LineRenderer way, float delay, bool reverse = false)
	{
		yield return	new WaitForSeconds(delay);
		
		float	duration	=	lineDurationToAppear / dependingWay.Length;
		float	t			=	0;
		way.enabled			=	true;
		
		while(t < 1)
		{
			t	=	duration > 0 ? Mathf.Min(t + Time.deltaTime / duration, 1) : 1;
			way.material.mainTextureOffset	=	new Vector2(reverse ? t : 1 - t, 0);
			yield return	null;
		}
	}
	
	/// <summary>
	/// Shows an icon for each mission of the level by its saved state; a mission solved in the
	/// level just played gets the solved particles and is kept as solved.
	/// </summary>
	IEnumerator DisplayUpdateSolvedMissions(MenuControls mc)
	{
		if (missions == null)
			yield break;
		
		yield return	new WaitForSeconds(waitThisBeforeAnimateMissionNewLevel);
		
		if(missionIcons != null)
		{
			foreach(Transform old in missionIcons)	Destroy(old.gameObject);
		}
		missionIcons	=	new Transform[missions.Length];
		
		for(int x = 0; x < missions.Length; x++)
		{
			LevelMenuMissions					m		=	missions[x];
			m.Init(levelUdid);
			LevelMenuMissions.MissionStatus		status	=	(LevelMenuMissions.MissionStatus)EncryptedPlayerPrefs.GetInt("" + m.udid);
			
			GameObject	prefab	=	levelScreenMissionPrefab_fresh;
			if(status == LevelMenuMissions.MissionStatus.solved || status == LevelMenuMissions.MissionStatus.solvedRightNow)
				prefab	=	levelScreenMissionPrefab_solved;
			else if(status == LevelMenuMissions.MissionStatus.unlocked)
				prefab	=	levelScreenMissionPrefab_available;
			
			GameObject	icon	=	(GameObject)Instantiate(prefab);
			icon.transform.parent			=	transform;
			// a row centred over the button
			icon.transform.localPosition	=	new Vector3((x - (missions.Length - 1) / 2f) * gapBetweenMissionIcons, 0, missionIconPosZ);
			SetIconPixPos(icon, new LevelMenuMissions.MissionClassForIngame(m.udid, status, m.unlockLevelNrFromLevelButton, "", m.missionType));
			SetSizeMissionPrefab(icon);
			missionIcons[x]	=	icon.transform;
			
			if(status == LevelMenuMissions.MissionStatus.solvedRightNow)
			{
				missionSolvedStartParticle.transform.position	=	icon.transform.position;
				missionSolvedStartParticle.Play();
				yield return	new WaitForSeconds(speedLerpMissionToSkillbar);
				
				EncryptedPlayerPrefs.SetInt("" + m.udid, (int)LevelMenuMissions.MissionStatus.solved);
				missionSolvedEndParticle.transform.position		=	icon.transform.position;
				missionSolvedEndParticle.Play();
			}
		}
	}
}
