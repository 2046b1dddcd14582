using UnityEngine;

/// <summary>
/// Gives each menu button type the action that carries it out. Types whose effect the menu does
/// not tell (or that the button does itself, as toggleAudio) get an action without code.
/// </summary>
public static class Button
{
	public static Action1 ButtonTypeConverter(MenuButton.ButtonType type)
	{
		switch(type)
		{
			case MenuButton.ButtonType.startLevel:
			case MenuButton.ButtonType.justLoadScene:
				return new Action1(LoadLevel);
			case MenuButton.ButtonType.closeSkillPopup:
				return new Action1(CloseSkillPopup);
			case MenuButton.ButtonType.gameCenter:
				return new Action1(ShowGameCenter);
		}
		return new Action1(null);
	}
	
	/// <summary>
	/// Loads the level chosen on the level map.
	/// </summary>
	static void LoadLevel(MenuControls mc)
	{
		Application.LoadLevel(LevelButton.levelNrPlaying);
	}
	
	static void CloseSkillPopup(MenuControls mc)
	{
		SkillPopup	popup	=	(SkillPopup)Object.FindObjectOfType(typeof(SkillPopup));
		if(popup != null)	popup.gameObject.SetActive(false);
	}
	
	static void ShowGameCenter(MenuControls mc)
	{
		SystemInit.GetInstance().gameCenterScript.ShowGameCenter();
	}
}
