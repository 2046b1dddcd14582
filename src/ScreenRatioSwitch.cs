using UnityEngine;

/// <summary>
/// Where the intro's bars and level title come to rest for one screen ratio.
/// </summary>
[System.Serializable]
public class ScreenRatioSwitch
{
	public	Vector3	ingameTopOriPos		=	new Vector3(0, 4.5f, 0);
	public	Vector3	ingameBottomOriPos	=	new Vector3(0, -4.5f, 0);
	public	Vector3	ingameLevelPos		=	new Vector3(0, 4.5f, 0);
}
