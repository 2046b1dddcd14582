using UnityEngine;

/// <summary>
/// Keeps the scores of the solved runs per level (0-based): each run's time, distance rolled,
/// jumps, plants eaten and debris, and the level's best distance.
/// </summary>
public static class ScoreManager
{
	public static void AddNewScore(int level, int time, float distance, int jumped, int plantsEaten, int debris)
	{
		string	key		=	"score_" + level;
		int		runs	=	PlayerPrefs.GetInt(key + "_runs");
		PlayerPrefs.SetString(key + "_" + runs, time + ";" + distance + ";" + jumped + ";" + plantsEaten + ";" + debris);
		PlayerPrefs.SetInt(key + "_runs", runs + 1);
		if(runs == 0 || distance > PlayerPrefs.GetFloat(key + "_bestDistance"))
			PlayerPrefs.SetFloat(key + "_bestDistance", distance);
		PlayerPrefs.Save();
	}
}
