using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All state is static, so one language selection is shared by every scene and caller.
/// The settings asset and one text sheet per language and sheet title ("key=value" lines) are
/// loaded through Resources: Languages/LocalizationSettings and Languages/[code]/[sheet title].
/// </summary>
public static class Language
{
	public static string settingsAssetPath;
	public static LocalizationSettings settings;
	private static List<string> availableLanguages;
	private static LanguageCode currentLanguage;
	private static Dictionary<string, Dictionary<string, string>> currentEntrySheets;

	static Language()
	{
		settingsAssetPath = "Languages/LocalizationSettings";
	}

	/// <summary>
	/// The text of key in the current language, or an empty text for a key no sheet has.
	/// </summary>
	public static string Get(string key)
	{
		Init();
		foreach (Dictionary<string, string> sheet in currentEntrySheets.Values)
		{
			string text;
			if (sheet.TryGetValue(key, out text)) return text;
		}
		return "";
	}

	/// <summary>
	/// The current language's version of the asset of that name, or null.
	/// </summary>
	public static Object GetAsset(string name)
	{
		Init();
		return Resources.Load("Languages/" + currentLanguage + "/" + name);
	}

	public static void SwitchLanguage(LanguageCode newLang)
	{
		Init();
		if (availableLanguages.Contains(newLang.ToString())) DoSwitch(newLang);
	}

	// The first use picks the system language when it is wanted and there, else the default.
	private static void Init()
	{
		if (currentEntrySheets != null) return;
		LoadAvailableLanguages();

		string code = settings.defaultLangCode;
		string systemCode = Application.systemLanguage.ToString() == "German" ? "DE" : "EN";
		if (settings.useSystemLanguagePerDefault && availableLanguages.Contains(systemCode)) code = systemCode;
		DoSwitch((LanguageCode)System.Enum.Parse(typeof(LanguageCode), code));
	}

	/// <summary>
	/// A language is available when it has the first sheet of the settings.
	/// </summary>
	private static void LoadAvailableLanguages()
	{
		settings = (LocalizationSettings)Resources.Load(settingsAssetPath, typeof(LocalizationSettings));
		availableLanguages = new List<string>();
		foreach (LanguageCode code in System.Enum.GetValues(typeof(LanguageCode)))
		{
			if (Resources.Load("Languages/" + code + "/" + settings.sheetTitles[0], typeof(TextAsset)) != null)
				availableLanguages.Add(code.ToString());
		}
	}

	private static void DoSwitch(LanguageCode newLang)
	{
		currentLanguage = newLang;
		currentEntrySheets = new Dictionary<string, Dictionary<string, string>>();
		foreach (string title in settings.sheetTitles)
		{
			Dictionary<string, string> entries = new Dictionary<string, string>();
			TextAsset sheet = (TextAsset)Resources.Load("Languages/" + newLang + "/" + title, typeof(TextAsset));
			if (sheet != null)
			{
				foreach (string line in sheet.text.Split('\n'))
				{
					int split = line.IndexOf('=');
					if (split > 0) entries[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
				}
			}
			currentEntrySheets[title] = entries;
		}
		SendMonoMessage("ChangedLanguage", currentLanguage);
	}

	/// <summary>
	/// Sends the message to every active object; objects without the method ignore it.
	/// </summary>
	private static void SendMonoMessage(string methodString, params object[] parameters)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
		{
			go.SendMessage(methodString, parameters.Length > 0 ? parameters[0] : null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
