using UnityEngine;

/// <summary>
/// The player's data: the values of the run being played and the stored strings.
/// </summary>
[System.Serializable]
public class Data
{
	public	CheckPoint	checkpointToPlay;
	public	float		missionCounter;
	public	int			StartGooCount		=	3;
	public	int			PlayedCheckpoint;
	
	public static bool HasKeyString(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
}
