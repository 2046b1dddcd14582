using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// The start of a level: sits on the "System" object, finds or creates the ingame parts, joins
/// them and calls their Init. The scripts read the shared parts through its fields.
/// </summary>
public class SystemInit : MonoBehaviour
{
	public enum LevelState
	{
		menu,
		intro,
		ingame,
		pause,
		outro
	}

	public	LevelState					State								=	LevelState.menu;

	// ingame parts
	public	IngameUI					ingameUI;
	public	IngamePoints				ingamePoints;
	public	Inlay						inlay;
	public	IngameCamera				gameCamera;
	public	IngameTutorials				ingameTutorials;
	public	Sound						soundScript;
	public	Swarm						swarm;
	public	SomController				somController;
	public	IngameHUD					IngameHUD;
	public	IngameMenu					ingameMenu;
	public	GameCenterScript			gameCenterScript;
	public	Analytic					analytics;
	public	Constants					constants;
	public	Sound.BrividorAudioSettings	audioSettings						=	new Sound.BrividorAudioSettings();
	public	OperationsData				gamePlayOperationsData				=	new OperationsData();
	public	GameManager					gameManager;
	public	GrassManager				grassManagerScript;
	public	LevelSettings				levelSettings;
	public	Globals						oldGlobals;
	public	PickleInventory				pickleInventory						=	new PickleInventory();
	public	CheckPoint					startCheckpoint;
	public	ScreenRatioSwitch[]			screenRatioSwitches					=	{ new ScreenRatioSwitch(), new ScreenRatioSwitch() };

	// art
	public	BackGraphs					backGraphs							=	new BackGraphs();
	public	ReusableMaterials			reusableMaterials					=	new ReusableMaterials();
	public	Shader						gooShader;
	public	IngameNeededDotPlane		static_grassNeededDotPlaneViz;
	public	IngameNeededDotPlane		static_plantNeededDotPlaneViz;
	public	IngameNeededDotPlane		static_eatingMedallionNeededDotPlaneViz;

	// progress
	public	string[]					achievementUdids;
	public	bool[]						skillsHarvested;
	public	bool						skillJump, skillWallturn, skill2Player, skillPivot, skillBounce, skillBounceStress, skillDash, skillExplode, skillGlide, skillShoot, skillSplit;
	public	bool						startWithNrSkills;
	public	bool						debugReset;
	public	bool						introSouldBePlayed					=	true;
	public	bool						isLevelBetween;
	public	bool						backAtStart;
	public	int							currentGooAmount;
	
	// the tutorials wait for the intro's bars to come in
	public	float						tutorialDelay						=	3f;
	public	List<Transform>				activeCheckpoints					=	new List<Transform>();
	
	static	SystemInit					instance;
	
	public	Sound						sound								{ get { return soundScript; } }
	
	public static SystemInit GetInstance()
	{
		if(instance == null)
			instance	=	(SystemInit)FindObjectOfType(typeof(SystemInit));
		return instance;
	}
	
	void Awake()
	{
		instance	=	this;
		// a level runs the points and energy, so its energy bar is not left in its debug mode
		if(Application.loadedLevel != Constants.MenuVar.constMenuNr)
			FindOrCreate(PointsAndEnergy.instance).Initialise();
	}
	
	void Start()
	{
		constants	=	Find(constants);
		if(constants != null)
			constants.InitVars(true);
		Constants.Init();
		
		if(Application.loadedLevel == Constants.MenuVar.constMenuNr)
		{
			State	=	LevelState.menu;
			Constants.InMenu();
			// the level map opens from its first level, the button that no other level unlocks;
			// each button shows its missions by their saved states
			LevelButton[]	buttons	=	(LevelButton[])FindObjectsOfType(typeof(LevelButton));
			foreach(LevelButton lb in buttons)
			{
				lb.InitMissionPlayerPrefs();
				lb.UpdateSolvedMissions(mainCameraUse.MenuController);
				if(!buttons.Any(o => o.nextLevelsToUnlock != null && System.Array.IndexOf(o.nextLevelsToUnlock, lb) >= 0))
					lb.FirstLevel();
			}
			gameCenterScript	=	FindOrCreate(gameCenterScript);
			return;
		}
		
		// find or create the ingame parts and join them
		ingameUI			=	Find(ingameUI);
		inlay				=	Find(inlay);
		ingamePoints		=	Find(ingamePoints);
		gameCamera			=	Find(gameCamera);
		ingameTutorials		=	Find(ingameTutorials);
		soundScript			=	Find(soundScript);
		swarm				=	FindOrCreate(swarm);
		somController		=	FindOrCreate(somController);
		IngameHUD			=	FindOrCreate(IngameHUD);
		ingameMenu			=	FindOrCreate(ingameMenu);
		gameCenterScript	=	FindOrCreate(gameCenterScript);
		analytics			=	FindOrCreate(analytics);
		gameManager			=	FindOrCreate(gameManager);
		grassManagerScript	=	FindOrCreate(grassManagerScript);
		levelSettings		=	FindOrCreate(levelSettings);
		oldGlobals			=	FindOrCreate(oldGlobals);
		Globals.globals		=	oldGlobals;
		oldGlobals.cgo		=	gameCamera;
		if(IngameHUD.coachmarkSettings == null)
			IngameHUD.coachmarkSettings	=	FindOrCreate(CoachMarks.instance);
		FindOrCreate(SystemMessages.systemMessages);
		FindOrCreate(mainCameraUse.PlayerMotor);
		if(!audioSettings.initCheck)
			audioSettings.InitAudio(this);
		
		Constants.InGame(LevelButton.levelNrPlaying);
		Constants.IngameVar.CreateSwarmBehaviour(Globals.globals.data.StartGooCount);
		
		if(soundScript != null)
			soundScript.Init(this);
		ingameUI.Init(this);				// before the goo methods: GooPlus writes to its TextMesh
		gameCamera.Init(this);				// the camera that the goos are placed by
		swarm.Init(this);					// the swarm, before the goos go into it
		ingamePoints.Init(this);			// the goos
		ingamePoints.LevelStarted();
		ingamePoints.SetNoGooDied((MissionTrigger_NoGooDied)FindObjectOfType(typeof(MissionTrigger_NoGooDied)));
		grassManagerScript.Init(this);		// the level's collectables
		
		if(swarm.gooObjects.Count > 0)
			gameManager.goo	=	swarm.gooObjects[0];
		
		State	=	LevelState.intro;
		// a level loaded without the loading scene starts at once
		if(FindObjectOfType(typeof(EmptyLoadingScene)) == null)
			LoadingSceneFinished();
	}
	
	/// <summary>
	/// The loaded level starts: the intro, if it should be played, and the tutorials.
	/// </summary>
	public void LoadingSceneFinished()
	{
		// the menu has no intro or tutorials to start
		if(State == LevelState.menu)
			return;
		ingameUI.SetIntro(Constants.IngameVar.constLevelName, introSouldBePlayed);
		if(introSouldBePlayed)
			ingameUI.FadeIntro();
		ingameTutorials.Init(this, introSouldBePlayed ? tutorialDelay : 0);
	}
	
	void Update()
	{
		// the intro's end (introSouldBePlayed cleared) and the pause toggle move the level's state on
		if(State == LevelState.intro && !introSouldBePlayed)
		{
			State	=	LevelState.ingame;
		}
		else if(State == LevelState.ingame && ingameUI.paused)
		{
			State	=	LevelState.pause;
			Constants.InPause();
		}
		else if(State == LevelState.pause && !ingameUI.paused)
		{
			State	=	LevelState.ingame;
			Constants.InGame();
		}
	}
	
	public void AddActiveCheckpoint(Transform checkpoint)
	{
		if(!activeCheckpoints.Contains(checkpoint))
			activeCheckpoints.Add(checkpoint);
	}
	
	/// <summary>
	/// Switches on (or off) the scripts of toActivate of the kinds that the caller carries, e.g. a
	/// trigger's twin trigger; while the level is not running nothing is switched on.
	/// </summary>
	public void TryToActivate(GameObject caller, GameObject toActivate, bool activate)
	{
		if(activate && State != LevelState.ingame)
			return;
		
		foreach(MonoBehaviour mb in caller.GetComponents<MonoBehaviour>())
		{
			MonoBehaviour	other	=	(MonoBehaviour)toActivate.GetComponent(mb.GetType());
			if(other != null)
				other.enabled	=	activate;
		}
	}
	
	T Find<T>(T part) where T : Component
	{
		if(part == null)
			part	=	(T)FindObjectOfType(typeof(T));
		return part;
	}
	
	T FindOrCreate<T>(T part) where T : Component
	{
		part	=	Find(part);
		if(part == null)
			part	=	gameObject.AddComponent<T>();
		return part;
	}
}
