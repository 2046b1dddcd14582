using UnityEngine;

/// <summary>
/// Reads the plain (not encrypted) PlayerPrefs, such as the stats and the level being played.
/// </summary>
public static class UnparsedPrefs
{
	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}
	
	public static float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}
}
