/*
 * Represents one level on the level map and keeps its availability in step with the map.
 * SetAvailable swaps the icon textures, starts a LineDrawing coroutine for each depending line,
 * sets the level number from the button's distance to its parent's origin and calls
 * UpdateConnection. ButtonAvailable and ButtonNotAvailable recurse through nextLevelsToUnlock with
 * a growing depth and switch the fog and reset buttons. UpdateConnection pushes the state to the
 * next levels at depth 0 and refreshes the fog text. The mission methods sort the missions by udid
 * and rebuild each udid from levelUdid and a number; ExecuteInEditMode lets all of this run in the
 * editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public partial class LevelButton : MonoBehaviour
{
	const float	missionIconPosZ	=	0.75f;
	
	public const char		LEVEL_LOCKED_CHAR		=	'L';
	public const char		LEVEL_UNLOCKED_CHAR		=	'U';
	public const char		LEVEL_SOLVED_CHAR		=	'S';
	
	private Transform tr;
	
	public	MeshRenderer		icon;
	public	MeshRenderer		iconForeground;
	public	int					levelNrToLoad;
	public	string				levelUdid						=	"";
	public	string				levelTitel;
	public	LevelButton[]		nextLevelsToUnlock;
	public	Transform[]			dependingFog;
	public	LineRenderer[]		dependingWay;
	
	
	public	GameObject			levelScreenMissionPrefab_fresh;
	public	GameObject			levelScreenMissionPrefab_available;
	public	GameObject			levelScreenMissionPrefab_solved;
	
	public	float				speedLerpMissionToSkillbar;
	public	float				speedLerpNewMissionAvailable;
	public	float				waitThisBeforeAnimateMissionNewLevel;
	public	float				speedLerpMissionButtonIn;
	public	float				speedLerpMissionButtonsInactive;
	public	float				lineDurationToAppear;
	public	float				fadeInDuration;
	public	float				fadeAlphaOutDuration;
	public	int					gapBetweenMissionIcons;
	
	/// <summary>
	/// Serialized but hidden; the sort methods reorder it in place and the udid methods rewrite
	/// each entry.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private	LevelMenuMissions[]	missions;
	private	Transform[]			missionIcons;
	
	public	ParticleSystem		missionSolvedStartParticle;
	public	ParticleSystem		missionSolvedEndParticle;
	
	private	bool				available;
	private	bool				missionAvailable;
	private	bool				onlyCheckOnce                   =	false;
	private	bool				doMissionsAnimation             =	false;
	private	bool				playedThisLevel                 =	false;
	
	// static once only one level button is active
	public static string recentlyPlayedLevel = null;
	
	
	public Texture2D levelAvailableTexture;
	public Texture2D levelNotAvailableTexture;
	
	/// <summary>
	/// Writes the PlayerPrefs for the missions in this level button
	/// </summary>
	public	void SetPlayerPrefsForMissionsOnce()
	{
		if (missions == null)
			return;
		
		foreach(LevelMenuMissions lmm in missions)
		{
			lmm.SetPlayerPrefsOnce(levelUdid);
		}
	}
	
	public	void UpdateSolvedMissions(MenuControls mc)
	{
		StartCoroutine(DisplayUpdateSolvedMissions(mc));
	}
	
	void UpdateConnection(MenuControls mc = null)
	{
		foreach(LevelButton lb in nextLevelsToUnlock)
		{
			if(available)
			{
				lb.ButtonAvailable(0);
			}
			else
			{
				lb.ButtonNotAvailable(0);
			}
		}
		
		foreach(Transform trf in dependingFog)
		{
			LightFog lf	=	trf.GetComponent<LightFog>();

			if(lf == null)	continue;

			lf.UpdateLevelText(levelTitel, UnparsedPrefs.GetInt(levelUdid));
		}
	}
	
	
	/// <summary>
	/// Sorts ascending by string.Compare with a full double loop that swaps whenever the x entry is
	/// the smaller, which takes n squared compares. The order is textual: under level udid A,
	/// missions 10 and 2 give A10 before A2.
	/// </summary>
	public static void SortMissionsByUDID(ref LevelMenuMissions[] lmm)
	{
		for(int x = 0; x < lmm.Length; x++)
		{
			for(int y = 0; y < lmm.Length; y++)
			{
				if(string.Compare(lmm[x].udid, lmm[y].udid) < 0)
				{
					LevelMenuMissions	help	=	lmm[x];
					lmm[x]	=	lmm[y];
					lmm[y]	=	help;
				}
			}
		}
	}
	
	public void InitMissionPlayerPrefs()
	{
		if (missions == null)
			return;
		
		if(missions.Length < 1)
		{
			return;
		}
		
		for(int x = 0; x < missions.Length; x++)
		{
			for(int y = 0; y < missions.Length; y++)
			{
				if(string.Compare(missions[x].udid, missions[y].udid) < 0)
				{
					LevelMenuMissions	help	=	missions[x];
					missions[x]	=	missions[y];
					missions[y]	=	help;
				}
			}
		}
		
		for(int i = 0; i < missions.Length; i++)
		{
			LevelMenuMissions m=missions[i];
			// The sort above used the udids as they were; the rebuilt levelUdid plus missionNr
			// udids are not sorted again.
			m.udid	=	levelUdid + "" + m.missionNr;
		}
	}
	
	private	void InitMissions()
	{
		if (missions == null)
			return;
		
		// Zero or one mission needs no sorting.
		if(missions.Length < 2)
		{
			return;
		}
		
		// sort missions to appearanceOfMissionIcons
		for(int x = 0; x < missions.Length; x++)
		{
			for(int y = 0; y < missions.Length; y++)
			{
				if(string.Compare(missions[x].udid, missions[y].udid) < 0)
				{
					LevelMenuMissions	help	=	missions[x];
					missions[x]	=	missions[y];
					missions[y]	=	help;
				}
			}
		}
	}
	
	void InitConnections()
	{
		
	}
	
	void SetIngameLevelMenuMissions()
	{
		for(int x = 0; x < missions.Length; x++)
		{
			if (missions[x] != null)
			{
				LevelMenuMissions m =missions[x];
				// Numbers and udids come from array positions, so reordering missions changes
				// them, and null slots leave their numbers unused.
				m.missionNr	=	x;
				m.udid		=	levelUdid + x;
			}
		}
	}
	
	/// <summary>
	/// x is the depth from the button that started the change.
	/// </summary>
	public void ButtonNotAvailable(int x)
	{
		if(available)
		{
			// SetAvailable calls UpdateConnection, which already sends ButtonNotAvailable(0) to
			// the next levels before the loop below sends x + 1.
			SetAvailable(false, true);
		}
		
		available	=	false;
		
		foreach(LevelButton s in nextLevelsToUnlock)
		{
			s.ButtonNotAvailable(x + 1);
		}
		foreach(Transform trf in dependingFog)
		{
			LightFog lf	=	trf.GetComponent<LightFog>();
			
			if(lf != null)
			{
				lf.enabled	=	false;
			}
		}
		
		if(!onlyCheckOnce)
		{
			ResetLevels rl;
			
			if(gameObject.GetComponent("ResetLevels") != null)
			{
				rl	=	(ResetLevels)gameObject.GetComponent("ResetLevels");
			}
			else
			{
				rl	=	gameObject.AddComponent<ResetLevels>();
			}
			
			// The reset button rises with depth. Without y169active, depth 0 gives 0.09 * 2 * 2 =
			// 0.36 and depth 1 gives 0.09 * 2 * 8 = 1.44.
			rl.SetResetButton(new Vector3(0, (y169active ? 0.158f : 0.09f) * 2 * (6 * x + 2), 186f));
		}
	}
	
	public void ButtonAvailable(int x)
	{
		// Without a missions array nothing changes, not even availability.
		if (missions == null)
			return;
		
		// Only a button reached at depth 0 assigns unlock numbers, spread two apart around 12:
		// three missions get 10, 12 and 14. Counts other than 1 to 5 leave the numbers as they
		// are.
		if(x == 0)
		{
			switch(missions.Length)
			{
				case 1:
					missions[0].unlockLevelNrFromLevelButton	=	12;
					break;
				case 2:
					missions[0].unlockLevelNrFromLevelButton	=	11;
					missions[1].unlockLevelNrFromLevelButton	=	13;
					break;
				case 3:
					missions[0].unlockLevelNrFromLevelButton	=	10;
					missions[1].unlockLevelNrFromLevelButton	=	12;
					missions[2].unlockLevelNrFromLevelButton	=	14;
					break;
				case 4:
					missions[0].unlockLevelNrFromLevelButton	=	9;
					missions[1].unlockLevelNrFromLevelButton	=	11;
					missions[2].unlockLevelNrFromLevelButton	=	13;
					missions[3].unlockLevelNrFromLevelButton	=	15;
					break;
				case 5:
					missions[0].unlockLevelNrFromLevelButton	=	8;
					missions[1].unlockLevelNrFromLevelButton	=	10;
					missions[2].unlockLevelNrFromLevelButton	=	12;
					missions[3].unlockLevelNrFromLevelButton	=	14;
					missions[4].unlockLevelNrFromLevelButton	=	16;
					break;
			}
		}
		
		
		
		if(!available)
		{
			// Only a real change calls SetAvailable. Its UpdateConnection sends ButtonAvailable(0)
			// to the next levels, so they also pass the depth-0 branch before the x + 1 call
			// below.
			SetAvailable(true, true);
		}
		available	=	true;
		
		foreach(LevelButton s in nextLevelsToUnlock)
		{
			s.ButtonAvailable(x + 1);
		}
		
		foreach(Transform trf in dependingFog)
		{
			LightFog lf	=	trf.GetComponent<LightFog>();
			
			if(lf != null)
			{
				lf.enabled	=	true;
			}
		}
	}
	
	public	void FirstLevel()
	{
		InitMissions();
		InitConnections();
		// Sets the flag directly, so the icon textures stay unchanged; UpdateConnection then opens
		// the next levels.
		available	=	true;
		UpdateConnection();
	}
	
	public	void SetAvailable(bool val, bool justBecomeAvailable = false)
	{
		tr = transform;

		// The foreground overlay shows only while the level is unavailable.
		iconForeground.gameObject.SetActive(!val);
		
		available = val;
		
		if (val)
		{
			icon.material.mainTexture = levelAvailableTexture;
			iconForeground.material.mainTexture = levelNotAvailableTexture;
			for(int count = 0; count < dependingWay.Length; count++)
			{
				// Line times are staggered evenly: with three lines and lineDurationToAppear 1.5,
				// they get 0.5, 1.0 and 1.5.
				StartCoroutine(LineDrawing(dependingWay[count], (lineDurationToAppear / dependingWay.Length) * (count + 1)));
			}
		}
		else
		{
			icon.material.mainTexture = levelNotAvailableTexture;
			for(int count = 0; count < dependingWay.Length; count++)
			{
				StartCoroutine(LineDrawing(dependingWay[count], (lineDurationToAppear / dependingWay.Length) * (count + 1), true));
			}
		}
		// Truncated distance from the parent's origin: a local position of (3, 4, 0) gives level
		// 5.
		levelNrToLoad = (int)tr.localPosition.magnitude;
		// the newest level made available is the one the start button plays
		if (val)
			levelNrPlaying = levelNrToLoad;
		
		UpdateConnection(mainCameraUse.MenuController);
	}
	
	void	SetIconPixPos(GameObject mPrefab, LevelMenuMissions.MissionClassForIngame m)
	{
		for(int x = 0; mPrefab.transform.childCount > x; x++)
		{
			Transform	child		=	mPrefab.transform.GetChild(x);
			Renderer	rend		=	child.GetComponent<Renderer>();
			
			Vector4	offset	=	new Vector4();
			offset.x		=	0 / 1024f;
			// Row offset in sixteenths: a GetTwoDigitValue of 3 gives 6/16 = 0.375. The width is
			// 128/1024 = 0.125, or 0.2 when i169 is set.
			offset.y		=	(9 - m.missionType.GetTwoDigitValue()) / 16f;
			offset.z		=	128 / 1024f;
			offset.w		=	128 / 128f;
			
			
			if(i169)
			{
				offset.z	*=	1.6f;
			}
			
			rend.material.SetVector("_MainTexTiling", offset);
		}
	}
	
	
	private void SetSizeMissionPrefab(GameObject mPrefab)
	{
		if(i169)
		{
			// Only the x scale is reset to 1 under i169; y and z are kept.
			mPrefab.transform.localScale	=	new Vector3(1f, mPrefab.transform.localScale.y, mPrefab.transform.localScale.z);
		}
	}
}
