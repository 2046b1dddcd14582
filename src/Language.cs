using System.Collections.Generic;

/// <summary>
/// All state is static, so one language selection is shared by every scene and caller.
/// </summary>
public static class Language
{
	public static string settingsAssetPath;
	public static LocalizationSettings settings;
	private static List<string> availableLanguages;
	private static LanguageCode currentLanguage;
	private static Dictionary<string, Dictionary<string, string>> currentEntrySheets;

	private static void LoadAvailableLanguages()
	{
	}

	private static void DoSwitch(LanguageCode newLang)
	{
	}

	private static void SendMonoMessage(string methodString, params object[] parameters)
	{
	}
}
