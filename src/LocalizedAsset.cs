using UnityEngine;

public class LocalizedAsset : MonoBehaviour
{
	public Object localizeTarget;

	public void Awake()
	{
		LocalizeAsset();
	}

	public void LocalizeAsset()
	{
		LocalizeAsset(localizeTarget);
	}

	/// <summary>
	/// A static overload lets other code localize an object without adding this component.
	/// A material (or the material of an object's renderer) gets the current language's texture
	/// of the same name as its own, when there is one.
	/// </summary>
	public static void LocalizeAsset(Object target)
	{
		Material mat = target as Material;
		if (target is GameObject) mat = ((GameObject)target).GetComponent<Renderer>().sharedMaterial;
		if (mat == null || mat.mainTexture == null) return;

		Texture localized = Language.GetAsset(mat.mainTexture.name) as Texture;
		if (localized != null) mat.mainTexture = localized;
	}

	void ChangedLanguage(LanguageCode code)
	{
		LocalizeAsset();
	}
}
