/*
 * Tests tutorial slides, checkpoints and the level end by building small scenes of game components
 * inside Engine.Build, stepping frames, moving objects or pressing keys, and asserting on renderer
 * flags, static game state and stored prefs. The helpers for tutorials and the level end set
 * LevelButton.levelNrPlaying before building. Several tests finish by asserting that
 * Engine.Exceptions is empty, so an exception in game code fails them even when every other check
 * passes.
 */
using UnityEngine;
using Xunit;

public class CheckpointTutorialLevelEndTests : EngineTest
{
	/// <summary>
	/// The renderer starts off, so finding it enabled later proves that game code turned it on;
	/// Shown and the Flag checks rely on this.
	/// </summary>
	static GameObject Quad(string name, Transform parent)
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
		go.name = name;
		go.transform.parent = parent;
		go.GetComponent<Renderer>().enabled = false;
		return go;
	}

	// the System (its Start, the whole level's init, is left out), the globals and the main camera
	static SystemInit SystemObj(out Camera cam)
	{
		GameObject go = new GameObject("System");
		go.tag = "System";
		SystemInit sys = go.AddComponent<SystemInit>();
		sys.enabled = false;
		go.AddComponent<Globals>();
		cam = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
		// This tag makes Camera.main return the camera, which the last-level test uses.
		cam.tag = "MainCamera";
		return sys;
	}

	// --- tutorials ---

	IngameTutorials Tutorials(int level, out Transform slide)
	{
		LevelButton.levelNrPlaying = level;
		IngameTutorials tut = null;
		// Results go through locals set inside the lambda and copied out after Build, since a C#
		// lambda cannot use an out parameter.
		Transform s = null;
		Engine.Build(() => {
			SystemInit sys = SystemObj(out Camera cam);
			sys.backGraphs.tutorialPics = new Material[5];
			for (int i = 0; i < 5; i++) sys.backGraphs.tutorialPics[i] = new Material(Shader.Find("Diffuse"));
			sys.reusableMaterials.touch_to_continue = new Material(Shader.Find("Diffuse"));
			s = Quad("TutorialSlide", cam.transform).transform;
			foreach (string n in new[] { "TutorialTitle", "TouchToContinue", "IngameTutorial" }) Quad(n, s);
			tut = sys.gameObject.AddComponent<IngameTutorials>();
			tut.slides = new Texture2D[21];
			// i = 0 gives slide1, so asserts can tell which slide is shown by its texture name.
			for (int i = 0; i < 21; i++) tut.slides[i] = new Texture2D(4, 4) { name = "slide" + (i + 1) };
			sys.ingameTutorials = tut;
		});
		slide = s;
		return tut;
	}

	static bool Shown(Transform slide)
	{
		return slide.FindInChilds("IngameTutorial").GetComponent<Renderer>().enabled;
	}

	/// <summary>
	/// Space is down for exactly one 0.02 step, which makes a single press; the ten steps after it
	/// give the slide time to react.
	/// </summary>
	static void Key()
	{
		Input.PressKey(KeyCode.Space);
		Engine.Step(0.02f);
		Input.ReleaseKey(KeyCode.Space);
		Engine.Run(10, 0.02f);
	}

	[Fact]
	public void SlidesShowAfterDelayAndAKeyClosesEach()
	{
		IngameTutorials tut = Tutorials(1, out Transform slide);
		Random.seed = 7; // rolls 68 and 96 show two slides, 23 ends the third round
		tut.Init(SystemInit.GetInstance(), 1f);
		// 45 steps of 0.02 make 0.9, short of the delay of 1 given to Init; the next ten steps
		// reach 1.1, by which time the first slide must be up.
		Engine.Run(45, 0.02f);
		Assert.False(Shown(slide));
		Engine.Run(10, 0.02f);
		Assert.True(Shown(slide));
		Assert.Equal("slide1", slide.GetComponent<Renderer>().material.mainTexture.name);
		Assert.Same(SystemInit.GetInstance().backGraphs.tutorialPics[3], slide.Find("TutorialTitle").GetComponent<Renderer>().sharedMaterial);
		Assert.True(EncryptedPlayerPrefs.GetBool("IntroductionDeactivated"));
		Engine.Run(50, 0.02f);
		Assert.True(Shown(slide));
		Key();
		Assert.Equal("slide2", slide.GetComponent<Renderer>().material.mainTexture.name);
		Engine.Run(30, 0.02f);
		Key();
		Engine.Run(30, 0.02f);
		Assert.False(Shown(slide));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NoSlidesWhenSwitchedOffOrLevelHasNone()
	{
		EncryptedPlayerPrefs.SetBool("IntroductionDeactivated", true);
		IngameTutorials tut = Tutorials(1, out Transform slide);
		// Several seeds are tried, so the result does not hang on one random roll.
		for (int seed = 0; seed < 5; seed++)
		{
			Random.seed = seed;
			tut.Init(SystemInit.GetInstance(), 0f);
			Engine.Run(60, 0.02f);
			Assert.False(Shown(slide));
		}
		EncryptedPlayerPrefs.SetBool("IntroductionDeactivated", false);
		// The level changes after the scene was built, so this check relies on Init reading
		// levelNrPlaying when it is called; level 17 is expected to have no slides.
		LevelButton.levelNrPlaying = 17;
		tut.Init(SystemInit.GetInstance(), 0f);
		Engine.Run(60, 0.02f);
		Assert.False(Shown(slide));
		Assert.Empty(Engine.Exceptions);
	}

	// --- checkpoints ---

	static CheckPoint Checkpoint(string name, Vector3 pos, params GameObject[] toReset)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		SphereCollider sc = go.AddComponent<SphereCollider>();
		sc.isTrigger = true;
		Quad("Flag", go.transform);
		CheckPoint cp = go.AddComponent<CheckPoint>();
		cp.objsToReset = toReset;
		cp.goosToActivate = 2;
		return cp;
	}

	[Fact]
	public void GooReachesCheckpointsAndStartsOverFromThem()
	{
		CheckPoint a = null, b = null;
		GameObject goo = null, grass = null, stranger = null;
		MissionTriggerClass mission = null, other = null;
		Engine.Build(() => {
			SystemObj(out Camera cam);
			GameObject group = new GameObject("Section");
			grass = new GameObject("Grass");
			grass.transform.parent = group.transform;
			grass.AddComponent<SphereCollider>();
			grass.AddComponent<ShyGrassCore>();
			mission = new GameObject("Mission").AddComponent<MissionTriggerClass>();
			mission.transform.parent = group.transform;
			other = new GameObject("Other").AddComponent<MissionTriggerClass>();
			a = Checkpoint("A", new Vector3(10, 0, 0), group);
			b = Checkpoint("B", new Vector3(30, 0, 0), group);
			goo = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			goo.tag = "gooPartA";
			// Unity sends trigger events only when one of the colliders has a Rigidbody; kinematic
			// bodies let the test place the goo and the cube by setting their positions alone.
			goo.AddComponent<Rigidbody>().isKinematic = true;
			stranger = GameObject.CreatePrimitive(PrimitiveType.Cube);
			stranger.AddComponent<Rigidbody>().isKinematic = true;
		});
		Engine.Run(3);
		// The cube lacks the gooPartA tag, so entering A must neither set the checkpoint nor show
		// its flag.
		stranger.transform.position = a.transform.position;
		Engine.Run(3);
		Assert.Null(Globals.globals.data.checkpointToPlay);
		Assert.False(a.transform.Find("Flag").GetComponent<Renderer>().enabled);

		goo.transform.position = a.transform.position;
		Engine.Run(3);
		Assert.Same(a, Globals.globals.data.checkpointToPlay);
		Assert.True(a.gotPlayedAlready);
		Assert.Equal(2, a.gooCount);
		Assert.True(a.transform.Find("Flag").GetComponent<Renderer>().enabled);
		Assert.Contains(a.transform, SystemInit.GetInstance().activeCheckpoints);

		grass.SetActive(false);
		mission.triggered = true;
		a.StartAllOver();
		Assert.True(grass.activeSelf);
		Assert.False(mission.triggered);

		goo.transform.position = b.transform.position;
		Engine.Run(3);
		Assert.Same(b, Globals.globals.data.checkpointToPlay);
		Assert.False(a.gameObject.activeSelf);

		// other lies outside the Section group, so only Replace can make B reset it; the asserts
		// expect B to reset other in place of mission.
		b.Replace(mission, other);
		mission.triggered = other.triggered = true;
		b.StartAllOver();
		Assert.True(mission.triggered);
		Assert.False(other.triggered);
		Assert.Empty(Engine.Exceptions);
	}

	// --- level end ---

	LevelEnd LevelEndScene(out SystemInit sys)
	{
		// Level 3 shows up in keys ending in _2. The counters read 100 and 5 while the scene
		// starts and 130 and 9 after two frames, a gain of 30 and 4, which are the figures the
		// Solved test expects in score_2_0.
		LevelButton.levelNrPlaying = 3;
		PlayerPrefs.SetFloat("distanceRolled", 100f);
		PlayerPrefs.SetInt("timesJumped", 5);
		LevelEnd end = null;
		SystemInit s = null;
		Engine.Build(() => {
			s = SystemObj(out Camera cam);
			s.introSouldBePlayed = false;
			s.analytics = s.gameObject.AddComponent<Analytic>();
			s.gameCenterScript = s.gameObject.AddComponent<GameCenterScript>();
			end = new GameObject("LevelEnd").AddComponent<LevelEnd>();
		});
		Engine.Run(2);
		PlayerPrefs.SetFloat("distanceRolled", 130f);
		PlayerPrefs.SetInt("timesJumped", 9);
		sys = s;
		return end;
	}

	[Fact]
	public void SolvedSavesStateAnalyticAndRunScore()
	{
		LevelEnd end = LevelEndScene(out SystemInit sys);
		end.Solved("m1");
		Assert.True(EncryptedPlayerPrefs.GetBool("levelState_2"));
		Assert.Equal("LEVEL_SUCCESS", Analytics.Events[0].fields["event_id"]);
		Assert.Equal("0;30;4;0;0", PlayerPrefs.GetString("score_2_0"));
		Assert.Equal(1, PlayerPrefs.GetInt("score_2_runs"));
	}

	[Fact]
	public void AGooAtTheEndDuringTheIntroLeavesTheEndOpen()
	{
		LevelButton.levelNrPlaying = 3;
		Scenes.Register();
		Engine.LoadNow(Scenes.Level);
		Engine.Run(2);
		GameObject goo = SystemInit.GetInstance().swarm.gooObjects[0];
		Vector3 start = goo.transform.position;
		goo.transform.position = GameObject.Find("LevelEnd").transform.position;
		Engine.Run(3);
		Assert.False(LevelEnd.reachedLevelEnd);
		SystemInit.GetInstance().introSouldBePlayed = false;
		// The goo goes back to its start first, so it enters the end's trigger afresh instead of
		// just staying inside it.
		goo.transform.position = start;
		Engine.Run(3);
		goo.transform.position = GameObject.Find("LevelEnd").transform.position;
		Engine.Run(3);
		Assert.True(EncryptedPlayerPrefs.GetBool("levelState_2"));
	}

	[Fact]
	public void SolvedDuringIntroCountsNothing()
	{
		LevelEnd end = LevelEndScene(out SystemInit sys);
		sys.introSouldBePlayed = true;
		end.Solved("m1");
		Assert.False(EncryptedPlayerPrefs.GetBool("levelState_2"));
		Assert.Empty(Analytics.Events);
		Assert.Equal(0, PlayerPrefs.GetInt("score_2_runs"));
	}
	[Fact]
	public void LastLevelLooksAtTargetSubmitsScoreAndStartsOutro()
	{
		LevelEnd end = LevelEndScene(out SystemInit sys);
		Transform camTr = Camera.main.transform, target = new GameObject("Building").transform;
		target.position = new Vector3(50, 0, 50);
		Camera back = new GameObject("BackgroundCam", typeof(Camera)).GetComponent<Camera>();
		// Bit 13 is already clear in the main camera's culling mask; the final assert expects bit
		// 14 to be cleared as well.
		Camera.main.cullingMask = ~(1 << 13);
		Engine.Build(() => {
			IngameUI ui = new GameObject("UI").AddComponent<IngameUI>();
			ui.wideScreenTop = Quad("Top", ui.transform).transform;
			ui.wideScreenBottom = Quad("Bottom", ui.transform).transform;
			ui.touchOverlay = Quad("Touch", ui.transform).transform;
			ui.gooCount = new GameObject("Count", typeof(TextMesh));
			ui.inlay = GameObject.CreatePrimitive(PrimitiveType.Quad).AddComponent<Inlay>();
			sys.ingameUI = ui;
		});
		sys.ingameUI.Init(sys);
		// A fade time of 1 lies within the 60 steps of 0.02 (1.2 in all) that run below.
		end.timeUntilFadeOut = 1f;
		end.SolvedLastLevel("last", camTr, target);
		Engine.Run(60, 0.02f);
		Assert.True(EncryptedPlayerPrefs.GetBool("levelState_2"));
		Assert.Equal(1, PlayerPrefs.GetInt("score_2_runs"));
		Assert.False(back.enabled);
		Assert.Equal(~((1 << 13) | (1 << 14)), Camera.main.cullingMask);
		Assert.True(SceneLoading.loadNewLevel);
		Assert.Equal(2, LevelButton.levelNrPlaying);
		long[] scores = null;
		// The next assert relies on this callback having run before LoadScores returns; 3 is the
		// level that was played, though levelNrPlaying reads 2 afterward.
		Social.LoadScores("levelsReached", r => scores = System.Array.ConvertAll(r, x => x.value));
		Assert.Contains(3L, scores);
		Assert.True(Vector3.Angle(camTr.forward, target.position - camTr.position) < 10f);
		Assert.Empty(Engine.Exceptions);
	}
}
