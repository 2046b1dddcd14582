using UnityEngine;

/// <summary>
/// The pause overlay's text of how many goos the food of the level needs.
/// </summary>
public class IngamePauseScript : MonoBehaviour
{
	public	static	IngamePauseScript	instance;
	
	public	TextMesh	overlayFoodText;
	
	void Awake()
	{
		instance	=	this;
	}
	
	public void SetOverlayFoodText(int goosNeeded)
	{
		overlayFoodText.text	=	goosNeeded.ToString();
	}
}
