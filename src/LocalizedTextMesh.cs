/*
 * Puts the text for keyValue on the TextMesh at Awake, and again whenever a ChangedLanguage
 * message arrives.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
	public string keyValue;

	public void Awake()
	{
		LocalizeTextMesh(keyValue);
	}

	public void LocalizeTextMesh(string keyValue)
	{
		// The key is stored so that a later language change can redraw the same text.
		this.keyValue = keyValue;
		GetComponent<TextMesh>().text = Language.Get(keyValue);
	}

	void ChangedLanguage(LanguageCode code)
	{
		LocalizeTextMesh(keyValue);
	}
}
