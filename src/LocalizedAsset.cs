using UnityEngine;

public class LocalizedAsset : MonoBehaviour
{
	public Object localizeTarget;

	public void Awake()
	{
	}

	public void LocalizeAsset()
	{
	}

	/// <summary>
	/// A static overload lets other code localize an object without adding this component.
	/// </summary>
	public static void LocalizeAsset(Object target)
	{
	}
}
