/*
 * Holds one mission's settings and saved state. udid is the level udid followed by missionNr, and
 * the status is stored as an int under that udid in EncryptedPlayerPrefs. SetPlayerPrefsOnce seeds
 * that entry in the editor, Init reads it back, and PlayLevel and ResetXp overwrite it.
 */
using UnityEngine;

public	class LevelMenuMissions : MonoBehaviour
{
	public	MissionSolvedActionEnum		missionSolvedAction;
	public	int							missionNr;
	
	[HideInInspector]
	public	string						udid;
	public	string						descriptionShort;
	public	string						descriptionLong;
	public	MissionType					missionType;
	public	MenuSkillPics.Skills		needSkill;
	public	bool						needToGetUnlocked;
	private	int							xp;
	public	int							unlockLevelNrFromLevelButton;
	private	string						unlockLevelPrefixAffix;
	public	int[]						unlockMissionWithUID;
	private	MissionStatus				status;
	
	public void SetPlayerPrefsOnce(string levelUdid)
	{
		udid				=	levelUdid + ""+missionNr;

		// In play mode only the udid is refreshed; the seed writes happen in the editor, once per
		// key.
		if(Application.isPlaying)
			return;
		// The check key repeats missionNr: udid A3 with missionNr 3 gives MissionChangedA33.
		if(!PlayerPrefs.HasKey("MissionChanged" + udid + missionNr))
		{
			
			EncryptedPlayerPrefs.SetInt("" + udid, (int)status);
			PlayerPrefs.SetInt("MissionChanged" + udid + missionNr, (int)status);
		}
	}
	
	public	void Init(string levelUdid)
	{
		udid				=	levelUdid + ""+missionNr;
		
		// Example: an unlock number of 12 with udid A3 gives 4A3.
		unlockLevelPrefixAffix	=	(unlockLevelNrFromLevelButton - 8) + udid;
		
		status			=	(MissionStatus)EncryptedPlayerPrefs.GetInt("" + udid);
	}
	
	public	void PlayLevel()
	{
		EncryptedPlayerPrefs.SetInt("" + udid, (int)MissionStatus.solved);
	}
	
	public	void ResetXp()
	{
		EncryptedPlayerPrefs.SetInt("" + udid, (int)MissionStatus.unlocked);
		EncryptedPlayerPrefs.SetBool("levelState_" + unlockLevelNrFromLevelButton, false);
		missionSolvedAction				=	MissionSolvedActionEnum.none;
		needToGetUnlocked			=	false;
		xp							=	0;
		unlockLevelNrFromLevelButton	=	0;
	}
	/// <summary>
	/// These numbers are what gets saved, so changing them changes how stored statuses read back.
	/// </summary>
	public	enum MissionStatus
	{
		locked				=	0,
		solvedRightNow		=	2,
		recentlyAvailable	=	5,
		unlocked			=	10,
		solved				=	20,
	}
	
	
	//   mission number dependent
	public enum MissionType
	{
		firstLevelExit	=	10,
		plantSeed		=	20,
		findGoo			=	30,
		fruits			=	40,
		hiddenExit		=	50,
		noGooDies		=	60
	}
	
	//   solve dependent
	public enum MissionSolvedActionEnum
	{
		none	=	10,
		info	=	20,
		stat	=	30,
		tutorial	=	40,
		credits		=	50
	}
	
	public class MissionClassForIngame
	{
		public string udid;
		public MissionStatus availability;
		public int unlockThis;
		public string prefixAffix;
		public MissionType missionType;
		
		public MissionClassForIngame(string _udid, MissionStatus _ms, int _unlock, string _s, MissionType _m)
		{
			udid = _udid;
			availability = _ms;
			unlockThis = _unlock;
			prefixAffix = _s;
			missionType = _m;
		}
	}
}
