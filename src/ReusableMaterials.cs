using UnityEngine;

/// <summary>
/// Materials that several ingame parts share.
/// </summary>
[System.Serializable]
public class ReusableMaterials
{
	public	Material	touch_to_continue;
}
