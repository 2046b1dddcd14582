/*
 * Settings asset holding the text sheet titles, a preference for the system language and the
 * default language code.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationSettings : ScriptableObject
{
	public string[] sheetTitles;
	public bool useSystemLanguagePerDefault;
	public string defaultLangCode;
}
