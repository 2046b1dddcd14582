using UnityEngine;

/// <summary>
/// PlayerPrefs that keep their values encrypted: a value is stored under the MD5 hash of its key,
/// as its text XORed with a key stream of MD5 blocks (Base64), followed by an MD5 check of key and
/// value. A value whose check fails reads as not set.
/// </summary>
public static class EncryptedPlayerPrefs
{
	const	string	privateKey	=	"goo7Prefs-Salt";
	
	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}
	
	public static int GetInt(string key)
	{
		string	value	=	GetString(key);
		return value == null ? 0 : int.Parse(value);
	}
	
	public static void SetBool(string key, bool value)
	{
		SetString(key, value ? "1" : "0");
	}
	
	public static bool GetBool(string key)
	{
		return GetBoolArray(key)[0];
	}
	
	/// <summary>
	/// The 32 flags of a key, stored as the bits of its int (a SetBool sets flag 0); all false when
	/// the key is not set.
	/// </summary>
	public static bool[] GetBoolArray(string key)
	{
		int		bits	=	GetInt(key);
		bool[]	values	=	new bool[32];
		for(int i = 0; i < 32; i++)
		{
			values[i]	=	(bits & (1 << i)) != 0;
		}
		return values;
	}
	
	static void SetString(string key, string value)
	{
		byte[]	data	=	Crypt(key, System.Text.Encoding.UTF8.GetBytes(value));
		PlayerPrefs.SetString(MD5Core.GetHashString(privateKey + key), System.Convert.ToBase64String(data) + ":" + Check(key, value));
	}
	
	static string GetString(string key)
	{
		string	stored	=	PlayerPrefs.GetString(MD5Core.GetHashString(privateKey + key), null);
		if(stored == null)	return null;
		
		int		split	=	stored.LastIndexOf(':');
		if(split < 0)	return null;
		
		string	value	=	System.Text.Encoding.UTF8.GetString(Crypt(key, System.Convert.FromBase64String(stored.Substring(0, split))));
		return stored.Substring(split + 1) == Check(key, value) ? value : null;
	}
	
	static string Check(string key, string value)
	{
		return MD5Core.GetHashString(key + "|" + value + "|" + privateKey);
	}
	
	// XOR with MD5(privateKey + key + blockNr) blocks; the same call decrypts.
	static byte[] Crypt(string key, byte[] data)
	{
		byte[]	result	=	new byte[data.Length];
		byte[]	stream	=	null;
		for(int i = 0; i < data.Length; i++)
		{
			if(i % 16 == 0)	stream	=	MD5Core.GetHash(System.Text.Encoding.UTF8.GetBytes(privateKey + key + (i / 16)));
			result[i]	=	(byte)(data[i] ^ stream[i % 16]);
		}
		return result;
	}
}
