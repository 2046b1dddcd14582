/*
 * Exercises the menu scene, the loading scene, level buttons, saved mission states, menu buttons,
 * the skill popup and calibration input through the EngineTest harness. Most tests load the menu
 * with Menu(), advance a fixed number of frames with Engine.Run and then assert on objects found
 * by name or path. The Get, Find, Missions and L helpers reach private fields by reflection and
 * look up components by scene path, so a renamed field or object makes them throw instead of
 * returning null.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using MS = LevelMenuMissions.MissionStatus;
using Array = System.Array;

public class MenuTests : EngineTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this constructor resets the static camera
	/// state and the global listener volume before each test.
	/// </summary>
	public MenuTests() { mainCameraUse.ActivatedButton = false; mainCameraUse.ActiveCam = null; AudioListener.volume = 1; }

	/// <summary>
	/// GetField returns null for an unknown name, so a misspelt field throws here rather than
	/// yielding a default value.
	/// </summary>
	static T Get<T>(object o, string f) { return (T)o.GetType().GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
	static T Find<T>(string n) { return GameObject.Find(n).GetComponent<T>(); }
	static LevelMenuMissions[] Missions(LevelButton lb) { return Get<LevelMenuMissions[]>(lb, "missions"); }
	/// <summary>
	/// Level buttons are found by the names "Level1", "Level2" and so on.
	/// </summary>
	static LevelButton L(int n) { return Find<LevelButton>("Level" + n); }
	/// <summary>
	/// Runs two frames after loading so the menu's start-up code has run before a test touches it.
	/// </summary>
	static void Menu() { Scenes.Register(); Engine.LoadNow(Scenes.Menu); Engine.Run(2); }

	[Fact]
	public void LoadingSceneFitsCoverAndViewThenStartsTheLevel()
	{
		// The asserted cover scale and field of view hold for this 480x900 resolution. The finally
		// block restores 480x800 so later tests see the usual screen.
		Screen.SetResolution(480, 900, false);
		try
		{
			Scenes.Register();
			// Replaces the registered loading-scene builder so the scene fits no separate camera
			// and loads the Level scene when it finishes.
			Engine.RegisterScene(Scenes.Loading, "Loading", () =>
			{
				Scenes.BuildLoading();
				EmptyLoadingScene l = Object.FindObjectOfType<EmptyLoadingScene>();
				l.cameraToFit = null;	// the main camera is taken
				l.sceneNrToLoad = Scenes.Level;
			});
			Engine.LoadNow(Scenes.Loading);
			Assert.Equal(10.3f, GameObject.Find("Cover").transform.localScale.y, 3);
			Camera cam = Camera.main;
			// Six frames are enough for the loading scene to fit the view and switch to Level. The
			// camera is taken beforehand because Level brings its own.
			Engine.Run(6);
			Assert.Equal(61.62f, cam.fieldOfView, 2);
			Assert.Equal(Scenes.Level, Application.loadedLevel);
			Assert.Null(Object.FindObjectOfType<EmptyLoadingScene>());
			Assert.Equal(1f / 18f, Camera.main.rect.y, 4);	// the intro began
		}
		finally { Screen.SetResolution(480, 800, false); }
	}

	[Fact]
	public void TheBlackPlaneScaledAgainIsRebuiltAndFadesIn()
	{
		Transform target = new GameObject("Target").transform;
		// A fade-to-black plane is first made with a target, then scaled again. After ten frames
		// the static plane must be a live object at full alpha.
		EmptyLoadingScene.HelperFunctions.FadeInstant(null, 0, 0, target);
		EmptyLoadingScene.Dimensions.ScaleIngameFadeBlackObject(target, 1);
		Engine.Run(10);
		GameObject plane = EmptyLoadingScene.HelperFunctions.fadeToBlackObj;
		Assert.True(plane);	// not the one destroyed
		Assert.Equal(1f, plane.renderer.sharedMaterial.GetFloat("_Alpha"));
		Assert.Equal(1.03f, plane.transform.localScale.x);
		// With a null target the rescaled plane is placed at z = -1001.
		EmptyLoadingScene.Dimensions.ScaleIngameFadeBlackObject(null, 1);
		Engine.Run(1);
		Assert.Equal(-1001f, EmptyLoadingScene.HelperFunctions.fadeToBlackObj.transform.position.z);
	}

	[Fact]
	public void FirstLevelUnlocksTheNextAndLockingTakesItBack()
	{
		Menu();
		// Solving level 1 takes 130 frames to show up on level 2's icon, its mission unlock
		// numbers, the playing level and the path offset.
		L(1).FirstLevel();
		Engine.Run(130);
		Assert.Same(L(2).levelAvailableTexture, L(2).icon.sharedMaterial.mainTexture);
		Assert.Equal(new[] { 10, 12, 14 }, Array.ConvertAll(Missions(L(2)), m => m.unlockLevelNrFromLevelButton));
		Assert.Equal(Scenes.Level, LevelButton.levelNrPlaying);
		Assert.Equal(Vector2.zero, L(2).dependingWay[0].material.mainTextureOffset);
		Assert.Equal("Meadow", Find<TextMesh>("LevelMap/Level1/Fog/FogText").text);
		// ButtonNotAvailable(0) reverses those effects after the same 130 frames.
		L(1).ButtonNotAvailable(0);
		Engine.Run(130);
		Assert.Same(L(2).levelNotAvailableTexture, L(2).icon.sharedMaterial.mainTexture);
		Assert.Equal(new Vector2(1, 0), L(2).dependingWay[0].material.mainTextureOffset);	// taken back
		// Level 2's reset button sits four times as high as level 1's: 4 × 0.632 = 2.528.
		Assert.Equal(0.632f, L(1).GetComponent<ResetLevels>().resetButton.localPosition.y, 4);
		Assert.Equal(2.528f, L(2).GetComponent<ResetLevels>().resetButton.localPosition.y, 4);
		L(2).icon.sharedMaterial = L(1).icon.sharedMaterial;	// two buttons on one material
		L(1).SetAvailable(true);	// opens the second too
		Assert.Same(L(1).levelAvailableTexture, L(1).icon.sharedMaterial.mainTexture);
	}

	[Fact]
	public void TheMenuShowsMissionsByTheirSavedStatesAndKeepsTheJustSolvedOne()
	{
		// Mission states are saved before the menu loads. Key "11" is marked just solved, "12"
		// unlocked, and "13" is left unset.
		EncryptedPlayerPrefs.SetInt("11", (int)MS.solvedRightNow);
		EncryptedPlayerPrefs.SetInt("12", (int)MS.unlocked);
		Menu();
		LevelButton lb = L(1);
		Engine.Run(70);
		// The icons follow the saved states in order: solved, available, and fresh for the unset
		// third mission.
		Assert.Equal(new[] { "MissionSolved(Clone)", "MissionAvailable(Clone)", "MissionFresh(Clone)" }, Array.ConvertAll(Get<Transform[]>(lb, "missionIcons"), t => t.name));
		Assert.Equal(3, Get<Transform[]>(L(2), "missionIcons").Length);
		// Loading the menu rewrites the just-solved state to plain solved and starts the end
		// particle effect.
		Assert.Equal((int)MS.solved, EncryptedPlayerPrefs.GetInt("11"));
		Assert.True(lb.missionSolvedEndParticle.isPlaying);
		// After one udid is edited to "14", InitMissionPlayerPrefs still hands out "12", "13",
		// "11".
		Missions(lb)[0].udid = "14";
		lb.InitMissionPlayerPrefs();
		Assert.Equal(new[] { "12", "13", "11" }, Array.ConvertAll(Missions(lb), m => m.udid));
		LevelMenuMissions one = Missions(lb)[0];
		one.udid = "9";
		// The private missions array is replaced with a one-element array to check the
		// single-mission case.
		typeof(LevelButton).GetField("missions", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lb, new[] { one });
		lb.InitMissionPlayerPrefs();
		Assert.Equal("12", one.udid);	// a level with a single mission
	}

	[Fact]
	public void MissionStatesAreStoredEncryptedWithMd5()
	{
		Menu();
		LevelMenuMissions m = Find<LevelMenuMissions>("LevelMap/Level2/Mission1");
		m.unlockLevelNrFromLevelButton = 12;
		// Nothing is saved for this mission yet, so Init reports it locked.
		m.Init("2");
		Assert.Equal(MS.locked, Get<MS>(m, "status"));	// never set
		m.PlayLevel();
		// Saving and reloading preferences shows no plain key "21" was written. The state is kept
		// only through EncryptedPlayerPrefs.
		EncryptedPlayerPrefs.SetBool("levelState_12", true);
		PlayerPrefs.Save(); PlayerPrefs.Reload();
		Assert.False(PlayerPrefs.HasKey("21"));
		// With levelState_12 set true, a second Init reports the mission solved.
		m.Init("2");
		Assert.Equal(MS.solved, Get<MS>(m, "status"));
		// ResetXp sets the mission back to unlocked and clears levelState_12.
		m.ResetXp();
		Assert.Equal((int)MS.unlocked, EncryptedPlayerPrefs.GetInt("21"));
		Assert.False(EncryptedPlayerPrefs.GetBool("levelState_12"));
		// The hash is checked against fixed hex digests for the empty string, "abc" and an
		// 80-character string made of eight copies of "1234567890".
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Core.GetHashString(""));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Core.GetHashString("abc"));
		Assert.Equal("57edf4a22be3c955ac49da2e2107b67a", MD5Core.GetHashString(string.Concat(Array.ConvertAll(new int[8], i => "1234567890"))));
	}

	[Fact]
	public void SoundButtonMutesAndUnmutesAndStartLoadsTheLevel()
	{
		Menu();
		MenuButton sound = Find<MenuButton>("Sound");
		Vector3 at = sound.transform.localPosition;
		// After ten frames the pressed button has moved by (0, 0.5, -0.5). Thirty more frames
		// complete the mute and the texture swap.
		sound.InvokeButton();
		Engine.Run(10);
		Assert.Equal(at + new Vector3(0, 0.5f, -0.5f), sound.transform.localPosition);
		Engine.Run(30);
		Assert.Equal(0f, Sound.AudioBanks.MasterVolume);
		Assert.Same(sound.muteTexture, sound.renderer.material.mainTexture);
		sound.InvokeButton();
		Engine.Run(40);
		Assert.Equal(1f, Sound.AudioBanks.MasterVolume);
		Assert.Same(sound.unMuteTexture, sound.renderer.material.mainTexture);
		// Two presses produce four one-shot menu sounds in total.
		Assert.Equal(4, Sound.menuSound.OneShotCount);
		// Start loads whichever level levelNrPlaying names, so it is set first.
		LevelButton.levelNrPlaying = Scenes.Level;
		Find<MenuButton>("Start").InvokeButton();
		Engine.Run(35);	// the release (0.5 s) hands on the controls that pressed it
		Assert.Equal(Scenes.Level, Application.loadedLevel);
	}

	[Fact]
	public void APressThatEndsInTheTargetBandFinishesSoon()
	{
		Menu();
		MenuButton social = Find<MenuButton>("Social");
		social.transform.localPosition = new Vector3(-2, -0.7f, 0);	// pressed, it rises into the band above -0.7
		social.InvokeButton();
		Engine.Run(70);
		// After 70 frames the private field reads -1, the value asserted for a finished press.
		Assert.Equal(-1, Get<int>(social, "toggleAudioDeletePps"));
	}

	[Fact]
	public void RepositionRefusedPressAndJustLoadScene()
	{
		Menu();
		MenuButton social = Find<MenuButton>("Social");
		// Reposition places the first child so its renderer bounds begin at (-3, -5).
		social.Reposition();
		Assert.Equal(new Vector2(-3, -5), (Vector2)social.transform.GetChild(0).renderer.bounds.min);
		Vector3 at = social.transform.localPosition;
		Find<MenuButton>("Sound").InvokeButton();
		social.InvokeButton();	// refused while another press runs
		Engine.Run(40);
		Assert.Equal(at, social.transform.localPosition);
		// As justLoadScene, the same button loads the playing level once the Sound press has run
		// out.
		social.button = MenuButton.ButtonType.justLoadScene;
		LevelButton.levelNrPlaying = Scenes.Level;
		social.InvokeButton();
		Engine.Run(40);
		Assert.Equal(Scenes.Level, Application.loadedLevel);
	}

	[Fact]
	public void TheGameCenterButtonOpensTheLeaderboard()
	{
		Menu();
		// The first press signs in and opens the leaderboard once.
		Find<MenuButton>("GameCenter").InvokeButton();
		Engine.Run(40);
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(1, Social.shownLeaderboardUI);
	}

	[Fact]
	public void SkillPopupOpensWithTheSkillAndItsCloseButtonClosesIt()
	{
		Menu();
		SkillPopup popup = Object.FindObjectOfType<SkillPopup>();
		SystemInit sys = popup.GetComponent<SystemInit>();
		Texture pic = popup.skillPicMr.material.mainTexture;
		// Close plays a sound through System/soundAtPos within 20 frames. After 40 more the popup
		// shows the jump skill and only that skill is granted.
		popup.Close();
		Engine.Run(20);
		Assert.NotNull(GameObject.Find("System/soundAtPos"));
		Engine.Run(40);
		Assert.Equal("JUMP against walls to pass gaps", popup.skillUnlocked.GetComponent<TextMesh>().text + " " + popup.skillDescription.GetComponent<TextMesh>().text);
		Assert.True(sys.skillJump && !sys.skillWallturn);
		Assert.NotNull(pic);
		// The picture read before closing is still the material's main texture.
		Assert.Same(pic, popup.skillPicMr.material.GetTexture("_MainTex"));
		Engine.Run(180);
		// After 180 more frames both texts and the close button are active. Pressing close then
		// hides the popup at once, without running a frame.
		Assert.True(popup.skillUnlocked.activeSelf && popup.skillDescription.activeSelf && popup.closeButton.activeSelf);
		popup.closeButton.GetComponent<MenuButton>().InvokeButton();
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void NothingLeftToGrantHidesThePopup()
	{
		Menu();
		SkillPopup popup = Object.FindObjectOfType<SkillPopup>();
		SystemInit sys = popup.GetComponent<SystemInit>();
		// When every start skill is already granted, Close hides the popup immediately.
		sys.startWithNrSkills = sys.skillJump = sys.skillWallturn = true;
		popup.Close();
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void AfterClimbComeSurviveAndBounce()
	{
		Menu();
		SkillPopup popup = Object.FindObjectOfType<SkillPopup>();
		SystemInit sys = popup.GetComponent<SystemInit>();
		// With jump and wall turn granted, the next grant shows "SURVIVE".
		sys.skillJump = sys.skillWallturn = true;
		popup.Close();
		Assert.Equal("SURVIVE", popup.skillUnlocked.GetComponent<TextMesh>().text);
		// Clearing the private isOpen flag lets a second Close grant the next skill, "BOUNCE".
		// After both closes pivot and bounce are set.
		typeof(SkillPopup).GetField("isOpen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(popup, false);
		popup.Close();
		Assert.Equal("BOUNCE", popup.skillUnlocked.GetComponent<TextMesh>().text);
		Assert.True(sys.skillPivot && sys.skillBounce);
	}

	/// <summary>
	/// Counts frames in which MenuCalibrate's private start flag is true. LateUpdate runs after
	/// every Update of a frame, so it sees the flag as that frame left it.
	/// </summary>
	class Probe : MonoBehaviour { public int seen; void LateUpdate() { if (Get<bool>(GetComponent<MenuCalibrate>(), "start")) seen++; } }

	[Fact]
	public void StartButtonSetsTheCalibrationForOneFrame()
	{
		Menu();
		Probe p = GameObject.Find("Start").AddComponent<Probe>();
		// Fire1 never sets the flag, while Start sets it for exactly one of the following three
		// frames.
		Input.PressButton("Fire1");
		Engine.Run(2);
		Assert.Equal(0, p.seen);
		Input.PressButton("Start");
		Engine.Run(3);
		Assert.Equal(1, p.seen);
	}
}
