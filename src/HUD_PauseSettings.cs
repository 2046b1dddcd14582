using UnityEngine;

/// <summary>
/// What the pause screen of a level shows: its title, its mission and how far the how-to has got.
/// </summary>
[System.Serializable]
public class HUD_PauseSettings
{
	public enum Performance
	{
		Low,
		High
	}
	
	/// <summary>
	/// Its value less one is the how-to overlay that opens next.
	/// </summary>
	public enum HowToState
	{
		None,
		New,
		Found,
		Completed
	}
	
	public enum MissionText
	{
		FindGoo,
		FirstLevelExit,
		Fruit,
		HiddenExit,
		NoGooDies,
		PlantSeed
	}
	
	public	Performance		performance					=	Performance.High;
	public	string			levelTitle					=	"";
	public	HowToState		howTo_State					=	HowToState.New;
	public	MissionText		missionText;
	/// <summary>
	/// 1 when solved.
	/// </summary>
	public	int				missionState_GooFound		=	1;
	public	int				missionState_SeedPlanted;
	public	int				missionState_PathExit;
}
