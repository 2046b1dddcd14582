using UnityEngine;

/// <summary>
/// The level's menu state: the coin picked in the pause screen and whether the inlays show.
/// </summary>
public class IngameMenu : MonoBehaviour
{
	public	static	bool	showInlays		=	true;
	public	int				currentCoin;
}
