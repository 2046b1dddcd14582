using UnityEngine;

/// <summary>
/// RequireComponent adds a TextMesh if one is missing, so one is always present.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
	public string keyValue;

	public void Awake()
	{
	}

	public void LocalizeTextMesh(string keyValue)
	{
	}
}
