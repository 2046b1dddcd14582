/*
 * Drives the in-level pause screen. Init, run from Start when no caller has already run it, copies
 * the fade material, sets the dimming from the HUD's performance setting, fills in the level
 * number, mission icons and how-to overlays, and scales the buttons. Update raycasts each tap
 * through the UI camera; a hit on this object or one of its children goes to TouchedButton, which
 * records play, replay, menu or change controls in previousPressedButton, and RestartGame later
 * acts on that choice. The change-controls button, and a tap outside the buttons while switching
 * is allowed and system.backAtStart is false, fade to black through FadeIn and load the menu
 * scene.
 */
using UnityEngine;
using System.Collections;

public class IngamePause : MonoBehaviour
{
	
	private const float notSolvedAlpha = 0.5f;
	private const float solvedAlpha = 1f;
	
    /// <summary>
    /// Set by the play button and cleared when a fade to the menu starts; Update acts on taps
    /// outside the buttons only while it is true.
    /// </summary>
    public bool weAreAllowedToSwitchToMenu;
    /// <summary>
    /// Static, so it is shared by every instance and kept across scene loads; while true, Outro
    /// does nothing.
    /// </summary>
    public static bool outroFinished = false;
	public Texture2D muteTexture;
	public Texture2D unMuteTexture;
	
	public Transform wideScreenTop;
	public Transform wideScreenBottom;
	
	public GameObject playButton;
	public GameObject replayButton;
	public GameObject menuButton;
	public GameObject muteButton;
	public GameObject changeControlsButton;
	
	public MeshRenderer fadeBlackBackground;
	public GameObject loadingText;
	private Material blacky;
	
	public GameObject controlOverlay;
	public GameObject[] howToOverlay;
	
	public MeshRenderer[] missionIcons;
	public TextMesh levelName;
	public GameObject levelStats;
	public GameObject controllerDisconnected;
	
	public float pauseBlackAlpha = 0.6f;
	
	/// <summary>
	/// BOOLS
	/// </summary>
	bool touchedSomething = false;
	bool options = false;
	bool backToMenu = false;
	/// <summary>
	/// Mute toggle state: true shows unMuteTexture on the beaker, false shows muteTexture.
	/// </summary>
	bool sound = false;
	bool music = false;
	bool stop = false;
	bool playAnis = false;
	bool control = false;
	bool calibrate = false;
	bool calibrate_gyro = false;
	bool calibrate_touch = false;
	bool calibrate_controller = false;
	bool closeOverlay = false;
	bool resume = false;
	bool loadMenu = false;
	/// <summary>
	/// Set when replay reloads the level; while true, Update ignores taps outside the buttons.
	/// </summary>
	bool restart = false;
	
	private Material soundMat;
	
	
	
	/// <summary>
	/// other
	/// </summary>
	private bool controlOveralyActive = false;
	
	private SystemInit system;
	
	private Transform objToAnimation;
	
	private bool missionOverlayActive = false;
	
	public Texture2D findGooUI;
	public Texture2D firstLevelExitUI;
	public Texture2D[] fruitsUI;
	public Texture2D hiddenExitUI;
	public Texture2D noGooDiesUI;
	public Texture2D plantSeedUI;
	
	public AudioClip startPressedSound;
	public AudioClip endPressedSound;
	
	[SerializeField]
	public Sound.BrividorAudioSettings audioSettings;
	
	MenuButton.ButtonState state;
	/// <summary>
	/// Last of play, replay, menu or change controls to be touched; RestartGame compares its name
	/// with the buttons' names. The mute and how-to buttons leave it unchanged.
	/// </summary>
	Transform previousPressedButton;
	
	/// <summary>
	/// A pause screen that IngameUI.ShowPause made joins the level's system.
	/// </summary>
	void Start()
	{
		// Start runs after a caller that calls Init right after creating the object, so system is
		// already set then and Init does not run twice.
		if(system == null)
			Init(SystemInit.GetInstance());
	}
	
	public void Init(SystemInit sys)
	{
		if(CoachMarks.instance != null) CoachMarks.instance.DisableCoachMarks();
		
		fadeBlackBackground.material.color = new Color (0, 0, 0, 0);
		
		system = sys;
		
		previousPressedButton = null;
		
		audioSettings.InitAudio(system);
		// The renderer gets its own copy of the material, so setting the alpha below does not
		// change the material other renderers share.
		blacky = new Material(fadeBlackBackground.material);
		fadeBlackBackground.material = blacky;
		
		
		// High performance dims the game behind the pause at pauseBlackAlpha, 0.6 by default;
		// otherwise the fade stays fully transparent.
		if(system.IngameHUD.pauseSettings.performance == HUD_PauseSettings.Performance.High)
			fadeBlackBackground.material.color = new Color(0, 0, 0, pauseBlackAlpha);
		else
			fadeBlackBackground.material.color = new Color(0, 0, 0, 0);
		
		InitMissions();
		
		// Runs after InitMissions, so its x scale replaces the 0.8 that InitMissions gives the
		// first how-to overlay's child when the how-to is completed.
		SetButtonScale();
	}
	
	private void SetButtonScale()
	{
		// The x scale is 1 minus FullSize_PauseButtons, so 0.2 makes the buttons 0.8 wide while y
		// and z stay 1.
		playButton.transform.localScale = new Vector3( 1f - system.IngameHUD.coachmarkSettings.FullSize_PauseButtons, 1f, 1f);
		replayButton.transform.localScale = new Vector3( 1f - system.IngameHUD.coachmarkSettings.FullSize_PauseButtons, 1f, 1f);
		menuButton.transform.localScale = new Vector3( 1f - system.IngameHUD.coachmarkSettings.FullSize_PauseButtons, 1f, 1f);
		controlOverlay.transform.GetChild(0).localScale = new Vector3( 1f - system.IngameHUD.coachmarkSettings.FullSize_PauseButtons, 1f, 1f);
		howToOverlay[0].transform.GetChild(0).localScale = new Vector3( 1f - system.IngameHUD.coachmarkSettings.FullSize_PauseButtons, 1f, 1f);
	}
	
	public void ControllerDisconnected ()
	{
		// Disabling the change-controls collider keeps the raycast in Update from hitting it while
		// the notice shows.
		controllerDisconnected.SetActive(true);
		changeControlsButton.GetComponent<BoxCollider>().enabled = false;
		
		if(music && system.IngameHUD != null)
			system.IngameHUD.PlayMenuMusicID (5, endPressedSound);
	}
	
	private void InitMissions()
	{	
		levelName.text = system.IngameHUD.pauseSettings.levelTitle;
		
		// The level number is the run of digits at the start of the stored SelectedLevel: 12b
		// gives 12, while a string starting with a non-digit leaves number null.
		if (Data.HasKeyString ("SelectedLevel"))
		{
			string udid = Data.GetString("SelectedLevel");
			string number = null;

			foreach (char c in udid)
			{
				if (c >= '0' && c <= '9')
				{
					number += c;
				}
				else
				{
					break;
				}
			}

			levelStats.transform.GetChild(1).GetComponent<TextMesh>().text = number;
		}
		

		if (system.IngameHUD.pauseSettings.howTo_State == HUD_PauseSettings.HowToState.Completed)
		{
			howToOverlay[0].transform.GetChild(0).GetComponent<TweenScale>().enabled = false;
			howToOverlay[0].transform.GetChild(0).localScale = new Vector3(0.8f, 1f, 1f);
			howToOverlay[0].transform.GetChild(1).GetComponent<TweenPosition>().enabled = false;		
			howToOverlay[0].transform.GetChild(1).localPosition = new Vector3(-0.49f, -0.01f, 0.675f);
		}
		
		for (int i = 0; i < howToOverlay.Length; i++)
		{
			// Clones the first n overlays, where n is the how-to state's number: for 2, overlays 0
			// and 1 are cloned under the first overlay's parent, at a fixed scale and position.
			if (i <= (int) system.IngameHUD.pauseSettings.howTo_State - 1)
			{
				GameObject gb = Instantiate(howToOverlay[i], Vector3.zero, howToOverlay[i].transform.rotation) as GameObject;
				gb.transform.parent = howToOverlay[0].transform.parent;
				gb.transform.localPosition = Vector3.zero;
				gb.transform.localRotation = Quaternion.Euler(howToOverlay[0].transform.localRotation.y, 180, 0);
				gb.transform.GetChild(0).localScale = new Vector3(0.8f, 1f, 1f);
				gb.transform.GetChild(1).GetComponent<TweenPosition>().enabled = false;
				gb.transform.GetChild(1).localPosition = new Vector3(0.49f, -0.01f, 0.675f);
			}
		}
		
		switch (system.IngameHUD.pauseSettings.missionText)
		{
			case HUD_PauseSettings.MissionText.FindGoo:
				// The level's mission shows on the first icon, solved or not.
				missionIcons[0].material.mainTexture = findGooUI;
				break;
			
			case HUD_PauseSettings.MissionText.FirstLevelExit:
				missionIcons[0].material.mainTexture = firstLevelExitUI;
				break;
			
			case HUD_PauseSettings.MissionText.Fruit:
				// The float range is cut to an int: 0 up to 1 gives 0, 1 up to 2 gives 1 and 2 up
				// to 2.49 gives 2, so the third fruit comes up about a fifth of the time against
				// two fifths each for the others; fruitsUI needs at least three entries.
				missionIcons[0].material.mainTexture = fruitsUI[(int) UnityEngine.Random.Range(0.0f, 2.49f)];
				break;
				
			case HUD_PauseSettings.MissionText.HiddenExit:
				missionIcons[0].material.mainTexture = hiddenExitUI;
				break;
				
			case HUD_PauseSettings.MissionText.NoGooDies:
				missionIcons[0].material.mainTexture = noGooDiesUI;
				break;
				
			case HUD_PauseSettings.MissionText.PlantSeed:
				missionIcons[0].material.mainTexture = plantSeedUI;
				break;
		}
			
		// Only a state of exactly 1 counts as solved: the icon becomes fully opaque and pulses, as
		// each finished scale tween resets and plays again. Any other value hides the icon.
		if (system.IngameHUD.pauseSettings.missionState_GooFound == 1)
		{
			Material mat = missionIcons[0].material;
			mat.color = new Color (mat.color.r,
				mat.color.g,
				mat.color.b,
				solvedAlpha);
			
			TweenScale ts = missionIcons[0].GetComponent<TweenScale>();
			ts.from = new Vector3(0.1f, 0.1f, 0.05f);
			ts.to = new Vector3(0.2f, 0.2f, 0.05f);
			ts.duration = 0.4f;
			ts.AddOnFinished(new EventDelegate(missionIcons[0].GetComponent<TweenScale>(), "ResetToBeginning"));
			ts.AddOnFinished(new EventDelegate(missionIcons[0].GetComponent<TweenScale>(), "Play"));
			ts.enabled = true;
		}
		else
		{
			missionIcons[0].gameObject.SetActive(false);
		}
		
		// Same treatment for the second icon, driven by missionState_SeedPlanted.
		if (system.IngameHUD.pauseSettings.missionState_SeedPlanted == 1)
		{
			Material mat = missionIcons[1].material;
			mat.color = new Color (mat.color.r,
				mat.color.g,
				mat.color.b,
				solvedAlpha);
			
			TweenScale ts = missionIcons[1].GetComponent<TweenScale>();
			ts.from = new Vector3(0.1f, 0.1f, 0.05f);
			ts.to = new Vector3(0.2f, 0.2f, 0.05f);
			ts.duration = 0.4f;
			ts.AddOnFinished(new EventDelegate(missionIcons[1].GetComponent<TweenScale>(), "ResetToBeginning"));
			ts.AddOnFinished(new EventDelegate(missionIcons[1].GetComponent<TweenScale>(), "Play"));
			ts.enabled = true;
		}
		else
		{
			missionIcons[1].gameObject.SetActive(false);
		}
		
		// Same treatment for the third icon, driven by missionState_PathExit.
		if (system.IngameHUD.pauseSettings.missionState_PathExit == 1)
		{
			Material mat = missionIcons[2].material;
			mat.color = new Color (mat.color.r,
				mat.color.g,
				mat.color.b,
				solvedAlpha);
			
			TweenScale ts = missionIcons[2].GetComponent<TweenScale>();
			ts.from = new Vector3(0.1f, 0.1f, 0.05f);
			ts.to = new Vector3(0.2f, 0.2f, 0.05f);
			ts.duration = 0.4f;
			ts.AddOnFinished(new EventDelegate(missionIcons[2].GetComponent<TweenScale>(), "ResetToBeginning"));
			ts.AddOnFinished(new EventDelegate(missionIcons[2].GetComponent<TweenScale>(), "Play"));
			ts.enabled = true;
		}
		else
		{
			missionIcons[2].gameObject.SetActive(false);
		}
	}
	
	public void Outro(string udid)
	{
        // Once the static outroFinished is set, every later Outro call returns at once.
        if (outroFinished) return;

        state = MenuButton.ButtonState.active;

		// stop lets the menu music call happen on the first Outro only.
		if (stop == false)
		{
			stop = true;

			if(music && system.IngameHUD != null)
				system.IngameHUD.PlayMenuMusicID (5, endPressedSound);
		}
	}
	
	void Update()
	{
		// a tap on one of the pause screen's buttons
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit	hit;
			// IsChildOf is also true for this transform itself, so a hit on the pause root counts
			// as well as a hit on its buttons.
			if(Physics.Raycast(system.ingameUI.uiCam.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.IsChildOf(transform))
				TouchedButton(hit.transform);
		}

        // A tap or Escape outside the buttons, while switching is allowed, resets the menu's
        // current coin to 0 once the play button has set system.backAtStart; Escape never reaches
        // the fade below.
        if ((UnityEngine.Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape)) && weAreAllowedToSwitchToMenu == true && touchedSomething == false && calibrate == false && restart == false)
		{
			if (system.backAtStart == true )
            {
                system.ingameMenu.currentCoin = 0;
            }

        }

        // TouchedButton runs earlier in this same Update, so a tap on a button has already set
        // touchedSomething and does not reach this fade.
        if ((!system.backAtStart && Input.GetMouseButtonDown(0)) && touchedSomething == false && calibrate == false && restart == false)
		{

            if (weAreAllowedToSwitchToMenu == true)
            {
                weAreAllowedToSwitchToMenu = false;
                

                Debug.Log("fadde In");
                // FadeIn waits 3 real seconds before loading; the fade is set up with the same 3f.
                fadeBlackBackground.GetComponent<FadeBlackThings>().Init(false, 3f);
                StartCoroutine("FadeIn");
            }
		}
	}
	
	/// <summary>
	/// Keeps the tap that touched a button from also counting as a tap outside the buttons.
	/// </summary>
	IEnumerator DontTouchAnything()
	{
		// StartCoroutine runs this body up to the yield at once, so the flag is already true when
		// Update's later checks run in the same frame, and it clears on the next frame.
		touchedSomething = true;
		yield return null;
		touchedSomething = false;
	}
	
	/// <summary>
	/// Fades to black while the loading text shows, then goes to the menu.
	/// </summary>
	IEnumerator FadeIn()
	{
		loadMenu = true;
		loadingText.SetActive(true);
		
		// real time, as the game is paused
		float end = Time.realtimeSinceStartup + 3f;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		
		// timeScale is global and survives a scene load, so it goes back to 1 before the menu
		// loads.
		Time.timeScale = 1;
		Application.LoadLevel(Constants.MenuVar.constMenuNr);
	}
	
	/// <summary>
	/// The game runs again: replay, if it was pressed, starts the level anew, menu goes to the menu,
	/// else the pause screen just closes.
	/// </summary>
	public void RestartGame()
	{
		// Buttons are told apart by name, so replay and menu need names unlike every other
		// button's. With neither pressed no scene loads and the pause screen is only destroyed.
		resume = true;
		
		if (previousPressedButton != null && previousPressedButton.name == replayButton.name)
		{
			restart = true;
			Application.LoadLevel(Application.loadedLevel);
		}
		else if (previousPressedButton != null && previousPressedButton.name == menuButton.name)
		{
			loadMenu = true;
			Application.LoadLevel(Constants.MenuVar.constMenuNr);
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// IF mouse click on the buttons
	/// </summary>
	void TouchedButton(Transform tr)
	{

			
		
		// Starts the one-frame guard first, so every touch here, even one matching no button,
		// blocks the outside-tap checks in Update.
		StartCoroutine("DontTouchAnything");
		
		if (tr.name == playButton.name)
		{
			previousPressedButton = tr;
			
			Material m = tr.GetComponent<MeshRenderer>().material;
			
			// Shader.Find only finds shaders that are included in the build.
			m.shader = Shader.Find("Unlit/TransparentColored");
			
			audioSettings.goAudioSource.PlayOneShot(startPressedSound);
			
            // Play marks the level as back at its start and allows switching, which Update's
            // outside-tap check reads.
            system.backAtStart = true;
            weAreAllowedToSwitchToMenu = true;
			return;
		}
        else if (tr.name == replayButton.name)
		{
			previousPressedButton = tr;
			
			Material m = tr.GetComponent<MeshRenderer>().material;
			
			m.shader = Shader.Find("Unlit/TransparentColored");
			
			audioSettings.goAudioSource.PlayOneShot(startPressedSound);
			return;
		}
		else if (tr.name == menuButton.name)
		{
			previousPressedButton = tr;
			
			audioSettings.goAudioSource.PlayOneShot(startPressedSound);	
			
			Material m = tr.GetComponent<MeshRenderer>().material;
			m.shader = Shader.Find("Unlit/TransparentColored");
            return;
			
		}
		else if (tr.name == muteButton.name)
		{
			if (sound)
			{
				sound = false;
				tr.Find("beaker").GetComponent<MeshRenderer>().material.mainTexture = muteTexture;
			}
			else
			{
				sound = true;
				tr.Find("beaker").GetComponent<MeshRenderer>().material.mainTexture = unMuteTexture;
            }


			
			Material m = tr.GetComponent<MeshRenderer>().material;
			
			m.shader = Shader.Find("Unlit/TransparentColored");
			return;
		}	
		else if (tr.name == changeControlsButton.name)
		{
            
            previousPressedButton = tr;
            audioSettings.goAudioSource.PlayOneShot(endPressedSound);
            // Change controls goes straight to the menu: it clears weAreAllowedToSwitchToMenu, so
            // Update cannot start a second FadeIn, and starts the same fade.
            weAreAllowedToSwitchToMenu = false;
            Debug.Log("buta fadde In");
            fadeBlackBackground.GetComponent<FadeBlackThings>().Init(false, 3f);
            StartCoroutine("FadeIn");
            return;
		}
		else if (tr.name == howToOverlay[0].name)
		{
			audioSettings.goAudioSource.PlayOneShot(startPressedSound);
			OpenHowToOverlay((int) system.IngameHUD.pauseSettings.howTo_State - 1);
		}
	}
	
	
	/// <summary>
	/// Toggles through the muteButton field rather than a touched transform; keep it in step with
	/// the mute branch of TouchedButton.
	/// </summary>
	void ToggleSound()
	{
		if (sound)
		{
			sound = false;
			muteButton.transform.Find("beaker").GetComponent<MeshRenderer>().material.mainTexture = muteTexture;
		}
		else
		{
			sound = true;
			muteButton.transform.Find("beaker").GetComponent<MeshRenderer>().material.mainTexture = unMuteTexture;
		}
	}
	
	void OpenCalibrationOverlay()
	{
		if(music)
			system.IngameHUD.PlayMenuMusicID (1);
		
		// Moves the overlay to its shown position, plays its tween forward and adds ResetPosition
		// to run when the tween finishes.
		controlOverlay.transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
		controlOverlay.GetComponent<TweenPosition>().Play(true);
		controlOverlay.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(controlOverlay.GetComponent<TweenPosition>(), "ResetPosition"));
		return;
	}

	/// <summary>
	/// Same steps as OpenCalibrationOverlay.
	/// </summary>
	void OpenControlOverlay()
	{ 
		if(music)
			system.IngameHUD.PlayMenuMusicID (1);
		
		controlOverlay.transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
		controlOverlay.GetComponent<TweenPosition>().Play(true);
		controlOverlay.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(controlOverlay.GetComponent<TweenPosition>(), "ResetPosition"));
		return;
	}
	
	void OpenHowToOverlay(int type)
	{
		if(music)
			system.IngameHUD.PlayMenuMusicID (1);
		
		// Type comes from TouchedButton as the state's number minus 1; a value outside 0 to 5,
		// such as -1 for a state numbered 0, matches no case and nothing opens. howToOverlay needs
		// an entry at each index used.
		switch (type)
		{
			case 0:
				missionOverlayActive = true;
				// Opening the first how-to moves the state to Found, and each later case marks it
				// Completed.
				system.IngameHUD.pauseSettings.howTo_State = HUD_PauseSettings.HowToState.Found;
				howToOverlay[type].transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
				howToOverlay[type].GetComponent<TweenPosition>().Play(true);
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(howToOverlay[type].GetComponent<TweenPosition>(), "ResetPosition"));
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(this, "CloseOverlay"));
				break;

			case 1:
				missionOverlayActive = true;
				system.IngameHUD.pauseSettings.howTo_State = HUD_PauseSettings.HowToState.Completed;
				howToOverlay[type].transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
				howToOverlay[type].GetComponent<TweenPosition>().Play(true);
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(howToOverlay[type].GetComponent<TweenPosition>(), "ResetPosition"));
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(this, "CloseOverlay"));
				break;

			case 2:
				missionOverlayActive = true;
				system.IngameHUD.pauseSettings.howTo_State = HUD_PauseSettings.HowToState.Completed;
				howToOverlay[type].transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
				howToOverlay[type].GetComponent<TweenPosition>().Play(true);
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(howToOverlay[type].GetComponent<TweenPosition>(), "ResetPosition"));
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(this, "CloseOverlay"));
				break;

			case 3:
				missionOverlayActive = true;
				system.IngameHUD.pauseSettings.howTo_State = HUD_PauseSettings.HowToState.Completed;
				howToOverlay[type].transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
				howToOverlay[type].GetComponent<TweenPosition>().Play(true);
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(howToOverlay[type].GetComponent<TweenPosition>(), "ResetPosition"));
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(this, "CloseOverlay"));
				break;
			
			case 4:
				missionOverlayActive = true;
				system.IngameHUD.pauseSettings.howTo_State = HUD_PauseSettings.HowToState.Completed;
				howToOverlay[type].transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
				howToOverlay[type].GetComponent<TweenPosition>().Play(true);
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(howToOverlay[type].GetComponent<TweenPosition>(), "ResetPosition"));
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(this, "CloseOverlay"));
				break;
			
			case 5:
				missionOverlayActive = true;
				system.IngameHUD.pauseSettings.howTo_State = HUD_PauseSettings.HowToState.Completed;
				howToOverlay[type].transform.localPosition = new Vector3(0.0001553988f, -0.0001573981f, -1.5f);
				howToOverlay[type].GetComponent<TweenPosition>().Play(true);
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(howToOverlay[type].GetComponent<TweenPosition>(), "ResetPosition"));
				howToOverlay[type].GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(this, "CloseOverlay"));
				break;
		}
	}
	
	/// <summary>
	/// Only switches the menu music back to ID 0, and only while music is on.
	/// </summary>
	void CloseOverlay()
	{
		if(music)
			system.IngameHUD.PlayMenuMusicID (0);
	}
}
