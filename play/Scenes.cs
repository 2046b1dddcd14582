/*
 * Builds the game's three scenes in code and registers them, with shared resources and language
 * sheets, so the engine can load them by index. Register must run before any scene is loaded:
 * Program.Run calls Engine.Reset, then Register, then Engine.LoadNow. Each Build method is a
 * callback the engine runs when its scene loads; it creates objects through the small helpers
 * below and fills the components' serialized fields. BuildLevel sets up the camera, the System
 * object, the UI, points, sound and player, then calls LevelObjects to lay the level out left to
 * right along x.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using BT = MenuButton.ButtonType;
using MT = LevelMenuMissions.MissionType;

/// <summary>The game's scenes, built in code as their scene files hold them, with placeholder art.</summary>
public static class Scenes
{
	/// <summary>
	/// Scene indices: they are passed to Engine.RegisterScene, compared with
	/// Application.loadedLevel in Program, and Menu is the index the loading scene moves on to.
	/// </summary>
	public const int Loading = 0, Menu = 1, Level = 2;

	/// <summary>
	/// Program.Run calls Engine.Reset before this, so the scenes, layer rule and resources below
	/// are set up again on every run.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(Loading, "Loading", BuildLoading);
		Engine.RegisterScene(Menu, "Menu", BuildMenu);
		Engine.RegisterScene(Level, "Meadow", BuildLevel);
		// the project's physics settings: the goos' hidden body colliders (layer 10) meet no Default-layer object
		Physics.IgnoreLayerCollision(10, 0);
		// Each resource gets its own placeholder material or texture, so nothing shares an
		// instance with another resource.
		Resources.Register("materials/spark_gelb", Mat());
		Resources.Register("materials/SparkMitAlpha", Mat());
		Resources.Register("materials/tarpGooDeadLight", Mat());
		Resources.Register("textures/LightGooMulti2", Tex());
		// Each code must match the name of a manifest resource in this assembly.
		// GetManifestResourceStream returns null for an unknown name, and the StreamReader
		// constructor then throws.
		Languages("EN", "DE");
	}

	// Resources/Languages: the settings and the shipped sheets (embedded in play)
	public static void Languages(params string[] codes)
	{
		// The single sheet title "Texts" is the last part of each path registered below, e.g.
		// "Languages/DE/Texts".
		LocalizationSettings set = ScriptableObject.CreateInstance<LocalizationSettings>();
		set.sheetTitles = new[] { "Texts" };
		set.useSystemLanguagePerDefault = true;
		set.defaultLangCode = "EN";
		Resources.Register("Languages/LocalizationSettings", set);
		foreach (string code in codes)
			Resources.Register("Languages/" + code + "/Texts", new TextAsset(new StreamReader(typeof(Scenes).Assembly.GetManifestResourceStream(code)).ReadToEnd()));
	}

	/// <summary>
	/// Each call returns a new Material, so setting mainTexture on one, as BuildLoading and the
	/// skill popup do, changes no other object.
	/// </summary>
	static Material Mat() { return new Material(Shader.Find("Diffuse")); }
	static Texture2D Tex() { return new Texture2D(4, 4); }
	/// <summary>
	/// 4410 samples on one channel at 44100 Hz is a tenth of a second of sound.
	/// </summary>
	static AudioClip Clip() { return AudioClip.Create("sound", 4410, 1, 44100, false, false); }
	/// <summary>
	/// Array fields filled from this always get two clips; a chained assignment of one call shares
	/// a single array between the fields.
	/// </summary>
	static AudioClip[] Clips() { return new[] { Clip(), Clip() }; }
	/// <summary>
	/// frequencyMap gets one entry rather than staying null.
	/// </summary>
	static Sound.BrividorAudioSettings Settings() { return new Sound.BrividorAudioSettings { volume = 1, pitch = 1, minDist = 1, maxDist = 50, frequencyMap = new int[1] }; }

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent, or world
	/// coordinates when parent is null.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// an object that shows a blank mesh
	static GameObject Art(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Obj(name, parent, x, y, z);
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		return go;
	}

	/// <summary>
	/// The TextMesh sits on a new child object, so callers that need the object itself take
	/// .gameObject.
	/// </summary>
	static TextMesh Text(string name, Transform parent, float x = 0, float y = 0) { return Obj(name, parent, x, y).AddComponent<TextMesh>(); }
	static ParticleSystem Particles(string name, Transform parent) { return Obj(name, parent).AddComponent<ParticleSystem>(); }

	/// <summary>
	/// Returns the collider it adds, so callers can set size or radius in the same expression.
	/// </summary>
	static T Col<T>(GameObject go, bool trigger) where T : Collider
	{
		T c = go.AddComponent<T>();
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>
	/// The children are named Part0 up to Part(children-1); DotPlane passes 3 and gets Part0, Part1
	/// and Part2.
	/// </summary>
	static GameObject Prefab(string name, int children = 0)
	{
		GameObject go = Engine.Prefab(name);
		for (int i = 0; i < children; i++) Art("Part" + i, go.transform);
		return go;
	}

	// a serialized private field, as the scene file sets it
	static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value); }

	/// <summary>
	/// The MainCamera tag is what Camera.main finds, and Program reads Camera.main to turn world
	/// positions into touch points.
	/// </summary>
	static Camera Cam(float x, float y, float z, bool ortho)
	{
		GameObject go = Obj("Main Camera", null, x, y, z);
		go.tag = "MainCamera";
		go.AddComponent<AudioListener>();
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = ortho;
		return cam;
	}

	/// <summary>
	/// Tagged "System", with three achievement ids set on its SystemInit.
	/// </summary>
	static SystemInit SystemObj()
	{
		GameObject go = Obj("System");
		go.tag = "System";
		SystemInit sys = go.AddComponent<SystemInit>();
		sys.achievementUdids = new[] { "11", "12", "21" };
		return sys;
	}

	// scene 0: the loading scene

	public static void BuildLoading()
	{
		// A perspective camera at z -10, handed to EmptyLoadingScene together with the cover it
		// fits.
		Camera cam = Cam(0, 0, -10, false);
		GameObject cover = Art("Cover");
		cover.renderer.sharedMaterial.mainTexture = Tex();
		Obj("BorderMain");
		// Program.Run waits until the menu is loaded and no EmptyLoadingScene is left before it
		// goes on.
		EmptyLoadingScene loading = Obj("Loading").AddComponent<EmptyLoadingScene>();
		loading.textureObjectToFit = cover;
		loading.cameraToFit = cam;
		// The loading scene moves on to the menu scene, index 1.
		loading.sceneNrToLoad = Menu;
	}

	// scene 1: the menu with the level map

	public static void BuildMenu()
	{
		Cam(0, 0, -10, true);
		SystemInit sys = SystemObj();
		// The Sound component shares the System object with SystemInit and the skill popup.
		sys.soundScript = sys.gameObject.AddComponent<Sound>();

		// the skill popup, on the System object where it finds SystemInit
		Transform st = sys.transform;
		// The popup's texts, picture and particles all become children of the System object's
		// transform.
		SkillPopup popup = sys.gameObject.AddComponent<SkillPopup>();
		popup.skillUnlocked = Text("SkillUnlocked", st, 0, 1).gameObject;
		popup.skillDescription = Text("SkillDescription", st).gameObject;
		popup.congratsText = Text("Congrats", st, 0, 2).gameObject;
		popup.skillPicMr = Art("SkillPic", st).GetComponent<MeshRenderer>();
		popup.skillPicMr.sharedMaterial.mainTexture = Tex();
		popup.lostSkillsTextGo = Text("LostSkills", st, 0, -1).gameObject;
		popup.newMissionsAppear = Art("NewMissions", st);
		popup.closeButton = Button("Close", st, BT.closeSkillPopup, 0, -2).gameObject;
		popup.openParticle = Particles("OpenParticle", st);
		popup.looseSkillsParticle = Particles("LooseSkillsParticle", st);
		popup.newSkillSound = Clip();
		popup.audioSettings = Settings();

		Transform map = Obj("LevelMap").transform;
		// the first level opens the second, the one played
		LevelButton second = LevelButtonObj("Level2", map, 2, 0, "2", "Cliffs", null);
		// Level2 is built first so it can be passed here as the one Level1 unlocks.
		LevelButtonObj("Level1", map, 0, 1, "1", "Meadow", second);

		// Program.PressStart finds this button as the first MenuButton whose type is startLevel,
		// so it must stay the only one of that type. Button.LoadLevel loads the scene index held
		// in LevelButton.levelNrPlaying.
		Button("Start", null, BT.startLevel, 0, -3).gameObject.AddComponent<MenuCalibrate>();
		// The mute and unmute textures go onto the MeshRenderer added on the button's own object,
		// apart from the one on its Mesh child.
		MenuButton sound = Button("Sound", null, BT.toggleAudio, 2, -3);
		sound.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		sound.muteTexture = Tex(); sound.unMuteTexture = Tex();
		Button("Social", null, BT.goToSocialScreen, -2, -3).relativePosition = MenuButton.PositionRelation.bottomLeft;
		Button("GameCenter", null, BT.gameCenter, 0, -4);
	}

	/// <summary>
	/// The BoxCollider goes on the button's root and is not a trigger; the start, active-end and
	/// cancel-end sounds share one clip.
	/// </summary>
	static MenuButton Button(string name, Transform parent, BT type, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		Art("Mesh", go.transform);
		Col<BoxCollider>(go, false);
		MenuButton b = go.AddComponent<MenuButton>();
		b.button = type;
		b.objToAnimation = Obj("Anim", go.transform).transform;
		b.startPressedSound = b.endPressedSound_active = b.endPressedSound_cancel = Clip();
		b.audioSettings = Settings();
		return b;
	}

	// the level's number is its distance from the map's centre
	static LevelButton LevelButtonObj(string name, Transform map, float x, float y, string udid, string title, LevelButton next)
	{
		GameObject go = Obj(name, map, x, y);
		LevelButton lb = go.AddComponent<LevelButton>();
		lb.icon = Art("Icon", go.transform).GetComponent<MeshRenderer>();
		lb.iconForeground = Art("IconForeground", go.transform).GetComponent<MeshRenderer>();
		lb.levelUdid = udid;
		lb.levelTitel = title;
		// A missing next level gives an empty array rather than null.
		lb.nextLevelsToUnlock = next != null ? new[] { next } : new LevelButton[0];
		// The fog sits one unit above the button, with a text child of its own.
		GameObject fog = Obj("Fog", go.transform, 0, 1);
		fog.AddComponent<LightFog>();
		Text("FogText", fog.transform);
		lb.dependingFog = new[] { fog.transform };
		LineRenderer way = Obj("Way", go.transform).AddComponent<LineRenderer>();
		way.sharedMaterial = Mat();
		lb.dependingWay = new[] { way };
		// Each of the three mission prefabs carries one blank Part0 child.
		lb.levelScreenMissionPrefab_fresh = Prefab("MissionFresh", 1);
		lb.levelScreenMissionPrefab_available = Prefab("MissionAvailable", 1);
		lb.levelScreenMissionPrefab_solved = Prefab("MissionSolved", 1);
		lb.speedLerpMissionToSkillbar = 0.5f; lb.waitThisBeforeAnimateMissionNewLevel = 0.3f; lb.lineDurationToAppear = 1f; lb.gapBetweenMissionIcons = 1;
		lb.missionSolvedStartParticle = Particles("MissionSolvedStart", go.transform);
		lb.missionSolvedEndParticle = Particles("MissionSolvedEnd", go.transform);
		lb.levelAvailableTexture = Tex(); lb.levelNotAvailableTexture = Tex();
		// The missions are numbered 1 to 3 in this order; each short description is the type's
		// enum name, e.g. "plantSeed".
		MT[] types = { MT.firstLevelExit, MT.plantSeed, MT.noGooDies };
		LevelMenuMissions[] missions = new LevelMenuMissions[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			missions[i] = Obj("Mission" + (i + 1), go.transform).AddComponent<LevelMenuMissions>();
			missions[i].missionNr = i + 1;
			missions[i].missionType = types[i];
			missions[i].descriptionShort = types[i].ToString();
		}
		// Set looks up a non-public instance field on the runtime type, so the field must be
		// declared on LevelButton itself; a missing name makes GetField return null and SetValue
		// throw.
		Set(lb, "missions", missions);
		return lb;
	}

	// scene 2: one level

	public static void BuildLevel()
	{
		// A perspective camera at (5, 5, -11), looking along +z unless something turns it.
		Camera cam = Cam(5, 5, -11, false);
		cam.gameObject.AddComponent<FadingLerpCam>();
		// Program.TapTutorial looks up "TutorialSlide/IngameTutorial" under Camera.main and taps
		// only while that child's renderer is enabled; the slide and its three children start
		// hidden.
		Transform slide = Art("TutorialSlide", cam.transform, 0, 0, 2).transform;
		foreach (string n in new[] { "TutorialTitle", "TouchToContinue", "IngameTutorial" }) Art(n, slide).renderer.enabled = false;
		slide.renderer.enabled = false;

		SystemInit sys = SystemObj();
		Constants c = sys.gameObject.AddComponent<Constants>();
		c.gooNumberPerLine = 3; c.gooNumberPerLineVariation = 1; c.gooPosWithinLineVariation = 0.1f; c.gooMinDistToEachOther = 0.6f;
		c.lineDistance = 0.8f; c.lineDistanceVariationMax = 0.2f; c.pointsGrass = 5; c.pointsPlantSmall = 10;
		c.distanceToBeOutOfSwarm = 5; c.outOfSwarmGooDiesTime = 3;
		// Four level-name materials and five tutorial-picture materials.
		sys.backGraphs.iconMat = Mat();
		sys.backGraphs.touch_overlay = Mat();
		sys.backGraphs.levelNames = new[] { Mat(), Mat(), Mat(), Mat() };
		sys.backGraphs.tutorialPics = new[] { Mat(), Mat(), Mat(), Mat(), Mat() };
		sys.reusableMaterials.touch_to_continue = Mat();
		sys.gooShader = Shader.Find("Goo");
		// Each of the three dot planes is a separate prefab with three parts.
		sys.static_grassNeededDotPlaneViz = DotPlane();
		sys.static_plantNeededDotPlaneViz = DotPlane();
		sys.static_eatingMedallionNeededDotPlaneViz = DotPlane();

		// the ingame parts that SystemInit finds
		Transform ui = Obj("UI", cam.transform, 0, 0, 3).transform;
		IngameUI iui = ui.gameObject.AddComponent<IngameUI>();
		// Program.BackToMenu projects the pause screen's menu button through this camera to get
		// the point it taps.
		iui.uiCam = cam;
		iui.fadeBlackObject = Art("FadeBlack", ui);
		iui.gooCountBackground = Art("GooCountBackground", ui, -1.5f, 2.5f);
		iui.gooCount = Text("GooCount", ui, -1.5f, 2.5f).gameObject;
		Transform intro = Obj("IngameIntro", ui).transform;
		iui.intro = intro.gameObject;
		iui.wideScreenTop = Art("WideScreenTop", intro).transform;
		iui.wideScreenBottom = Art("WideScreenBottom", intro).transform;
		iui.levelTitle = Art("LevelTitle", intro).transform;
		iui.continueText = Obj("ContinueText", ui).transform;
		Art("IngameTouchToContinue", iui.continueText);
		iui.touchOverlay = Art("TouchOverlay", ui).transform;
		iui.touchPoint = Art("TouchPoint", ui).transform;
		iui.maxDistForPoint = 45;
		iui.soundGooPlusUI = Clip();
		iui.soundGooMinusUI = Clip();
		// ShowPause puts this prefab up; Program opens it and then taps its Menu button.
		iui.pause = PausePrefab();
		Inlay inlay = Art("EnergyBar", ui, 1.5f, -2).AddComponent<Inlay>();
		inlay.energybarMaterial = Mat();
		inlay.yPercentagePosAtScreen = 0.1f;
		inlay.reachedMaxLerpBackSpeed = 2;
		// The energy settings for the level's energy bar.
		inlay.energyWeNeed = 20;
		inlay.minUpdateSpeed = 60;
		inlay.energybarUpdateSpeed = 0.1f;
		inlay.startTextureScale = 1;
		inlay.energyBarReachedMaxParticle = Particles("EnergyFullParticle", ui);
		inlay.energyBarLerpedBackParticle = Particles("EnergyBackParticle", ui);
		iui.inlay = inlay;
		// The anchor path is UIAnchor-BottomCenter, then Floor, then Plantanker, with a particle
		// system on the last.
		GameObject plantAnchor = Art("Plantanker", Obj("Floor", Obj("UIAnchor-BottomCenter").transform).transform);
		plantAnchor.AddComponent<ParticleSystem>();

		IngamePoints points = Obj("IngamePoints").AddComponent<IngamePoints>();
		points.gooPrefab = GooPrefab();
		points.gooCreateParticlePrefab = Prefab("GooCreateParticle", 1);
		points.gameOverPrefab = Prefab("GameOverPrefab", 1);
		// Three borders and three ping-pong speeds keep the two arrays the same length.
		points.energyPercentageBorders = new[] { 25, 50, 75 };
		points.pingPongSpeedState = new[] { 1f, 2f, 3f };
		points.gooSoundDivide = Clips();
		points.audioSettings = Settings();
		// The atmosphere and divide sounds share one clip.
		points.soundAtmo01 = points.soundTeilen = Clip();
		PointsDisplay display = Obj("PointsDisplay", ui, 1.5f, 2.5f).AddComponent<PointsDisplay>();
		display.pointsText = display.gameObject.AddComponent<TextMesh>();
		points.coPointsDisp = display;
		points.goo2Display = Art("Goo2Display", ui);
		points.gooCount2Display = Art("GooCount2Display", ui);

		Transform rig = Obj("CameraRig").transform;
		// The game camera is a child of the rig at local (5, 0, -11), with a distance of 11.
		IngameCamera gameCam = Obj("GameCamera", rig, 5, 0, -11).AddComponent<IngameCamera>();
		gameCam.distance = 11;
		gameCam.shakeQuantity = 3;
		gameCam.slowEndingMultiplier = 20;

		IngameTutorials tutorials = Obj("IngameTutorials").AddComponent<IngameTutorials>();
		// Twenty-one slide textures, indices 0 to 20.
		tutorials.slides = new Texture2D[21];
		for (int i = 0; i < 21; i++) tutorials.slides[i] = Tex();

		GameObject soundGo = Obj("Sound");
		soundGo.AddComponent<AudioSource>();
		Obj("Moving", soundGo.transform).AddComponent<AudioSource>();
		Obj("Atmo", soundGo.transform).AddComponent<AudioSource>();
		// The root AudioSource and the Moving and Atmo children exist before Sound is added, so
		// they are in place when it starts.
		Sound sound = soundGo.AddComponent<Sound>();
		sound.ingameSoundClip_Moving01 = sound.ingameSoundClip_Atmo01 = sound.ingameMusicClip01 = sound.cannotDoSound = Clip();
		sound.atmoVolume = 0.6f;
		sound.musicVolume = 0.8f;

		GameObject hudGo = Obj("HUD");
		hudGo.AddComponent<AudioSource>();
		IngameHUD hud = hudGo.AddComponent<IngameHUD>();
		// Six menu music clips.
		hud.menuMusic = new[] { Clip(), Clip(), Clip(), Clip(), Clip(), Clip() };
		hud.energyPoint = Prefab("EnergyPoint", 1);

		// the player, found by its tag, with its motor
		GameObject player = Obj("Player");
		// Tagged Player, with its ThirdPersonController on the same object.
		player.tag = "Player";
		player.AddComponent<ThirdPersonController>();

		SomController som = sys.gameObject.AddComponent<SomController>();
		// All six death and poison sound fields point at one shared two-clip array.
		som.deadThroughPing = som.deadByImpactRock = som.outOfSwarm = som.crushedSounds = som.deadPoisenedSounds = som.poisenedSounds = Clips();
		// where IngamePoints shows a goo's death
		Art("DeathVisualiation").AddComponent<ParticleEmitter>().emit = false;

		// The level's objects are laid out last, after the System object they hang the start
		// checkpoint on.
		LevelObjects(sys);
	}

	/// <summary>
	/// Returns the added component; callers reach the object or its renderer from it.
	/// </summary>
	static T Part<T>(string name, Transform parent, float x = 0) where T : Component { return Art(name, parent, x).AddComponent<T>(); }

	// the pause screen that IngameUI.ShowPause puts up before the camera
	static GameObject PausePrefab()
	{
		GameObject go = Prefab("IngamePause");
		Transform t = go.transform;
		// The camera stands at (5, 5, -11), so this point is 5 units straight ahead of it along z
		// and projects to the screen's centre; the Menu button at local x 0 lands there too.
		t.position = new Vector3(5, 5, -6);
		IngamePause p = go.AddComponent<IngamePause>();
		p.fadeBlackBackground = Part<FadeBlackThings>("FadeBlackBackground", t).GetComponent<MeshRenderer>();
		// Play, Replay, Menu, Mute and ChangeControls sit 0.8 apart on x, from -1.6 to 1.6.
		p.playButton = Part<BoxCollider>("Play", t, -1.6f).gameObject;
		p.replayButton = Part<BoxCollider>("Replay", t, -0.8f).gameObject;
		p.menuButton = Part<BoxCollider>("Menu", t).gameObject;
		p.muteButton = Part<BoxCollider>("Mute", t, 0.8f).gameObject;
		Art("beaker", p.muteButton.transform);
		p.changeControlsButton = Part<BoxCollider>("ChangeControls", t, 1.6f).gameObject;
		p.loadingText = Text("LoadingText", t).gameObject;
		// The loading text starts hidden.
		p.loadingText.SetActive(false);
		p.controlOverlay = Part<TweenPosition>("ControlOverlay", t).gameObject;
		Overlay(p.controlOverlay.GetComponent<TweenPosition>());
		Art("Panel", p.controlOverlay.transform);
		// one how-to overlay for each index that IngamePause opens; the first is the one tapped
		p.howToOverlay = new GameObject[6];
		// Only the first how-to overlay gets a BoxCollider that can be hit; all six get the same
		// tweened panel and arrow.
		for (int i = 0; i < p.howToOverlay.Length; i++)
		{
			GameObject howTo = p.howToOverlay[i] = Art("HowTo", t);
			if (i == 0) Col<BoxCollider>(howTo, false);
			Overlay(howTo.AddComponent<TweenPosition>());
			Part<TweenScale>("Panel", howTo.transform);
			Part<TweenPosition>("Arrow", howTo.transform);
		}
		p.missionIcons = new MeshRenderer[3];
		// Three mission icons, each with a scale tween.
		for (int i = 0; i < 3; i++) p.missionIcons[i] = Part<TweenScale>("MissionIcon" + i, t).GetComponent<MeshRenderer>();
		p.levelName = Text("LevelName", t);
		p.levelStats = Obj("LevelStats", t);
		Text("Label", p.levelStats.transform);
		Text("Number", p.levelStats.transform);
		p.controllerDisconnected = Obj("ControllerDisconnected", t);
		// The controller-disconnected notice starts inactive.
		p.controllerDisconnected.SetActive(false);
		// All seven texture fields share one texture.
		p.muteTexture = p.unMuteTexture = p.findGooUI = p.firstLevelExitUI = p.hiddenExitUI = p.noGooDiesUI = p.plantSeedUI = Tex();
		p.fruitsUI = new[] { Tex(), Tex(), Tex() };
		p.startPressedSound = p.endPressedSound = Clip();
		p.audioSettings = Settings();
		return go;
	}

	// an overlay slides in from above when its tween is played, and not before
	static void Overlay(TweenPosition tween)
	{
		// The tween starts 10 units up and stays off until something enables it.
		tween.from = new Vector3(0, 10, 0);
		tween.enabled = false;
	}

	static IngameNeededDotPlane DotPlane()
	{
		// The IngameNeededDotPlane goes on the prefab's root, above its three parts.
		return Prefab("NeededDotPlane", 3).AddComponent<IngameNeededDotPlane>();
	}

	static GameObject GooPrefab()
	{
		// The goo is tagged gooPartA and has a sphere collider and a Rigidbody for its movement;
		// an empty lights array instead of null.
		GameObject goo = Prefab("Goo");
		goo.tag = "gooPartA";
		goo.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		goo.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		goo.AddComponent<SphereCollider>();
		goo.AddComponent<Rigidbody>();
		IngameSchwarm igs = goo.AddComponent<IngameSchwarm>();
		igs.lights = new Light[0];
		igs.massOfGoo = 1;
		igs.dragOfGoo = 0.5f;
		igs.angularDragOfGoo = 0.5f;
		igs.gooComeInDuration = 3;
		return goo;
	}

	// left to right: start, grass, a plant, a falling platform, a checkpoint, a box to push, the end;
	// the spike plant stands off the way
	static void LevelObjects(SystemInit sys)
	{
		// Ground spans x -10 to 6 and GroundRight x 7 to 28; the one-unit gap between them is
		// where the falling platform stands, its trigger covering x 6.1 to 6.9. Both tops are at y
		// 0.
		Ground("Ground", -2, 16);
		Ground("GroundRight", 17.5f, 21);
		// The start checkpoint resets nothing.
		sys.startCheckpoint = CheckPointObj("StartCheckPoint", 2, new GameObject[0]);
		// Grass needs one goo and the plant two; both stand on the ground at y 0.5 with radius
		// 0.5.
		GameObject grass = Eatable("Grass", IngameObjects.CollectionType.Grass, 3.5f, 1);
		Obj("Debris", grass.transform).AddComponent<EatenDebris>().debrisPrefab = new[] { Prefab("DebrisPiece", 1) };
		GameObject plant = Eatable("Plant", IngameObjects.CollectionType.PlantSmall, 5, 2);
		// Program's Steer waits for a checkpoint named exactly "CheckPoint", which tells it apart
		// from StartCheckPoint. Reaching it resets the grass and the plant.
		CheckPointObj("CheckPoint", 7.5f, new[] { grass, plant });
		// pushing it on costs the swarm a goo
		IngameObjects box = Eatable("Box", IngameObjects.CollectionType.PushableObj, 7.95f, 0).GetComponent<IngameObjects>();
		// The clip goes on the Animation that Eatable added.
		box.animation.clip = new AnimationClip { name = "idle", length = 1 };
		// A solid, non-trigger collider with a damped Rigidbody, so the box blocks the swarm and
		// slides slowly; one goo moves it.
		box.collider.isTrigger = false;
		box.gameObject.AddComponent<Rigidbody>().drag = 5;
		box.goosNeededToMove = 1;
		box.movingOffset = 0.1f;

		// Layer 12, the same layer as both grounds.
		GameObject fall = Obj("FallingPlatform", Obj("Platforms").transform, 6.5f, -0.25f, 0);
		fall.layer = 12;
		Col<BoxCollider>(fall, true).size = new Vector3(0.8f, 2, 4);
		TriggerPlattformFall tpf = fall.AddComponent<TriggerPlattformFall>();
		Mesh slab = new Mesh();
		slab.vertices = new[] { new Vector3(-0.5f, -0.25f, -2), new Vector3(0.5f, 0.25f, 2) };
		Col<MeshCollider>(fall, false).sharedMesh = slab;
		GameObject piece = Prefab("PlatformPiece");
		piece.AddComponent<BoxCollider>();
		piece.AddComponent<MeshCollider>();
		tpf.pieceToBreakDown = piece;
		tpf.rigidbodyMass = 5;
		tpf.rigidbodyDrag = 0.5f;
		tpf.rigidbodyAngularDrag = 0.5f;
		// The platform breaks one second after it is triggered.
		tpf.secondsUntilItBreak = 1;
		tpf.audiolizeWillBreakDown = tpf.audioDuringBreakDown = Clip();
		tpf.camShake = fall.AddComponent<CamShakeTrigger>();
		tpf.camShake.audioSettings = Settings();
		tpf.posForShakeCalc = fall.transform;

		// At z 4, with a trigger radius of 1, it reaches only from z 3 to 5, clear of the row at z
		// 0 that the rest of the level stands on.
		GameObject spikes = Obj("SpikePlant", null, 4, 0.5f, 4);
		Col<SphereCollider>(spikes, true).radius = 1;
		spikes.AddComponent<AudioSource>();
		Animation anim = Obj("Anim", spikes.transform).AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "anticipation", length = 0.5f };
		// One clip is added under all three names.
		foreach (string n in new[] { "anticipation", "attack", "reset" }) anim.AddClip(anim.clip, n);
		anim.gameObject.AddComponent<AnimationOffset>();
		SpikePlant_Animated sp = spikes.AddComponent<SpikePlant_Animated>();
		sp.anticipationSpeed = sp.explosionSpeed = sp.resetSpeed = 1;
		sp.attackSound = sp.relaxSound = sp.anticipateSound = Clip();
		// its relax sound fades out by the player's distance within 10
		sp.audioSettings = new Sound.BrividorAudioSettings { volume = 0.5f, pitch = 1, minDist = 1, maxDist = 10, frequencyMap = new int[1] };
		// Both shake fields share one CamShakeTrigger.
		sp.camShake = sp.camShakeHitGoo = spikes.AddComponent<CamShakeTrigger>();
		sp.spikeRoot = Obj("Spikes", spikes.transform);
		GameObject spike = Art("Spike", sp.spikeRoot.transform, 0, 0.5f);
		// Kinematic, so the spike's body follows its transform rather than falling.
		spike.AddComponent<Rigidbody>().isKinematic = true;
		spike.AddComponent<SpikeOfPlant_Animated>();
		// The tip starts inactive.
		Obj("Tip", spike.transform).SetActive(false);

		// The end trigger spans x 8.9 to 9.3, just past the box at 7.95; Program's last Steer
		// targets it.
		GameObject end = Obj("LevelEnd", null, 9.1f, 1, 0);
		Col<BoxCollider>(end, true).size = new Vector3(0.4f, 4, 4);
		LevelEnd le = end.AddComponent<LevelEnd>();
		le.timeUntilFadeOut = 2;
		le.timeForFadeOut = 1;
	}

	static void Ground(string name, float x, float width)
	{
		// The box centre is at y -0.5 with a height of 1, so its top is at y 0.
		GameObject go = Obj(name, null, x, -0.5f, 0);
		go.layer = 12;
		Col<BoxCollider>(go, false).size = new Vector3(width, 1, 10);
	}

	/// <summary>
	/// The checkpoint is invisible, with a 0.5 trigger sphere, its own goo prefab and three goos to
	/// activate.
	/// </summary>
	static CheckPoint CheckPointObj(string name, float x, GameObject[] reset)
	{
		GameObject go = Art(name, null, x, 0.5f, 0);
		go.renderer.enabled = false;
		Col<SphereCollider>(go, true).radius = 0.5f;
		CheckPoint cp = go.AddComponent<CheckPoint>();
		cp.objsToReset = reset;
		cp.gooPrefab = GooPrefab();
		cp.goosToActivate = 3;
		cp.activateSound = cp.toLessGoesSound = Clip();
		cp.audioSettings = Settings();
		return cp;
	}

	/// <summary>
	/// Each eatable is visible, animated and has a trigger sphere; goos goes into goosUneed.
	/// </summary>
	static GameObject Eatable(string name, IngameObjects.CollectionType type, float x, int goos)
	{
		GameObject go = Art(name, null, x, 0.5f, 0);
		go.AddComponent<Animation>();
		Col<SphereCollider>(go, true).radius = 0.5f;
		IngameObjects igo = go.AddComponent<IngameObjects>();
		igo.collectionType = type;
		igo.goosUneed = goos;
		igo.audioSettings = Settings();
		// Five sound fields share one two-clip array, and the three goo sound fields below share
		// another.
		igo.eatingSound = igo.lumberSounds = igo.plantSnapSounds = igo.plantFallingSound = igo.plantHitGroundSound = Clips();
		igo.gooSoundLumber = igo.gooSoundEatPlantEnd = igo.gooRareSoundEat = Clips();
		igo.plantRootToEat = Art("Stem", go.transform).transform;
		igo.lumberParticles = Particles("LumberParticles", go.transform);
		igo.eatingParticles = Particles("EatingParticles", go.transform);
		igo.grasslikeParticles = Particles("GrassParticles", go.transform);
		return go;
	}
}
