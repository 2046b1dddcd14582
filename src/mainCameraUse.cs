using UnityEngine;

/// <summary>
/// Shared handles of the running scene: the active camera, the player, the "System" object and
/// the menu's input state. The scene parts are looked up when asked for and kept while they live.
/// </summary>
public static class mainCameraUse
{
	/// <summary>
	/// Set while a menu button is being pressed; the press ends when its action is handed on.
	/// </summary>
	public	static	bool			ActivatedButton;
	public	static	MenuControls	MenuController	=	new MenuControls();
	
	static	Camera		activeCam;
	
	public static Camera ActiveCam
	{
		get
		{
			if(activeCam == null)	activeCam	=	Camera.main;
			return activeCam;
		}
		set
		{
			activeCam	=	value;
		}
	}
	
	public static SystemInit System
	{
		get	{ return SystemInit.GetInstance(); }
	}
	
	public static IngameUI UI
	{
		get	{ return System.ingameUI; }
	}
	
	public static Transform PlayerTr
	{
		get
		{
			GameObject	player	=	GameObject.FindGameObjectWithTag("Player");
			return player != null ? player.transform : null;
		}
	}
	
	public static ThirdPersonController PlayerMotor
	{
		get	{ return (ThirdPersonController)Object.FindObjectOfType(typeof(ThirdPersonController)); }
	}
}
