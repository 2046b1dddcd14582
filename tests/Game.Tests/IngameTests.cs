/*
 * Runs a loaded level end to end. Level registers the scenes, loads the level, takes the
 * SystemInit singleton and sets its intro flag before running two frames. Tests then drive input
 * through Tap, Steer and OpenPause and check the HUD, swarm, energy bar, pause screen and
 * game-over flow. Explicit steps use a fixed 1/60 s, so step counts stand for set durations. Most
 * tests end by requiring Engine.Exceptions to be empty, so an error from any component fails them.
 */
using UnityEngine;
using Xunit;

public class IngameTests : EngineTest
{
	/// <summary>
	/// At 1/60 s per step, 60 steps make one second.
	/// </summary>
	const float Dt = 1f / 60f;

	/// <summary>
	/// The intro flag is set right after loading and before any frame runs. The two frames then let
	/// the level's parts finish starting.
	/// </summary>
	static SystemInit Level(bool intro = false)
	{
		Scenes.Register();
		Engine.LoadNow(Scenes.Level);
		SystemInit sys = SystemInit.GetInstance();
		sys.introSouldBePlayed = intro;
		Engine.Run(2);
		return sys;
	}

	/// <summary>
	/// A press on one frame and a release on the next, both at the object's screen point, so
	/// scripts that act on release see both phases.
	/// </summary>
	static void Tap(Transform t)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(t.position);
		Input.SetMouse(p, true);
		Engine.Step(Dt);
		Input.SetMouse(p, false);
		Engine.Step(Dt);
	}

	[Fact]
	public void LevelStartJoinsThePartsBuildsTheSwarmLinesAndPlaysTheIntro()
	{
		SystemInit sys = Level(true);
		Assert.Same(sys, GameObject.Find("System").GetComponent<SystemInit>());
		Assert.Same(sys.gameCamera, Globals.globals.cgo);
		Assert.NotNull(sys.IngameHUD.coachmarkSettings);
		// Three goos per line and three active goos match the three goo objects the level starts
		// with.
		Assert.Equal(3, Constants.IngameVar.constGooNumberPerLine);
		Assert.Equal(3, Constants.IngameVar.constActiveGooCount);
		Assert.Equal(3, sys.swarm.gooObjects.Count);
		Assert.Equal(SystemInit.LevelState.intro, sys.State);
		Transform text = sys.ingameUI.continueText.FindInChilds("IngameTouchToContinue");
		// The height is taken in the UI's local space, so camera movement does not change it.
		System.Func<float> textY = () => sys.ingameUI.transform.InverseTransformPoint(text.position).y;
		bool blinked = false, shownAgain = false;
		int i = 0;
		// Steps until the intro ends, capped at 3100 frames. Any dip of the text below -100 counts
		// as it blinking out.
		for (; i < 3100 && sys.State == SystemInit.LevelState.intro; i++)
		{
			Engine.Step(Dt);
			blinked |= textY() < -100;
		}
		// Thirty more frames to see the text come back near its rest height after the blink.
		for (int j = 0; j < 30; j++, Engine.Step(Dt)) shownAgain |= blinked && textY() > -10;
		Assert.True(shownAgain);
		Assert.InRange(i, 1, 240);	// the bars slide in for 2.6 s, the black clears in 1 / 1.5 s
		Assert.Null(GameObject.Find("IngameIntro"));
		Assert.Equal(SystemInit.LevelState.ingame, sys.State);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Lays out ten goos into lines and checks the spacing rules and the relative and absolute
	/// count setters.
	/// </summary>
	[Fact]
	public void SwarmLinesKeepTheirDistancesAndCountsAreRelativeOrAbsolute()
	{
		Constants c = Level().GetComponent<Constants>();
		c.InitVars(false);
		c.gooNumberPerLine = 9;
		c.InitVars(true);
		c.gooNumberPerLine = 3;
		Assert.Equal(3, Constants.IngameVar.constGooNumberPerLine);
		// CreateSwarmBehaviour(10) fills the per-line tables: goo counts, x positions and z
		// distances.
		Constants.IngameVar.CreateSwarmBehaviour(10);
		int[] lines = Constants.IngameVar.constGoosPerLineStruct;
		float[,] x = Constants.IngameVar.constGoosPosPerLineStruct, z = Constants.IngameVar.constDistancePerGooPerLine;
		int sum = 0;
		for (int l = 0; l < lines.Length; l++)
		{
			sum += lines[l];
			Assert.InRange(lines[l], 1, 4);
			for (int p = 0; p < lines[l]; p++)
			{
				// Neighbours in a line are at least 0.6 apart in x, with 1e-4 of slack for
				// rounding.
				if (p > 0) Assert.True(x[l, p] - x[l, p - 1] >= 0.6f - 1e-4f);
				// Each goo is at least 0.6 further in z than every goo of the line before it.
				for (int q = 0; l > 0 && q < lines[l - 1]; q++) Assert.True(z[l, p] - z[l - 1, q] >= 0.6f - 1e-4f);
			}
		}
		Assert.Equal(10, sum);
		// The tenth goo, at index 9, is in the last line.
		Assert.Equal(lines.Length - 1, Constants.IngameVar.constLineForGooWithNr[9]);
		// The relative setter takes 4 from the current 10 to give 6. The absolute one then sets 2,
		// and taking 5 from 2 leaves no lines at all rather than a negative count.
		Constants.IngameVar.SetSwarmGooPerLineCount(-4);
		Assert.Equal(6, Constants.IngameVar.constActiveGooCount);
		Constants.IngameVar.SetSwarmGooPerLineCountAbsolut(2);
		Assert.Equal(2, Constants.IngameVar.constActiveGooCount);
		Constants.IngameVar.SetSwarmGooPerLineCount(-5);
		Assert.Equal(0, Constants.IngameVar.constNumberOfLines);
	}

	/// <summary>
	/// While the intro holds the level, TryToActivate leaves the second object's TriggerObjFall
	/// disabled. Once the level runs, the same call enables it.
	/// </summary>
	[Fact]
	public void TryToActivateSwitchesTheCallersKindsOnlyWhileTheLevelRuns()
	{
		SystemInit sys = Level(true);
		GameObject a = new GameObject("A", typeof(TriggerObjFall)), b = new GameObject("B", typeof(TriggerObjFall));
		b.GetComponent<TriggerObjFall>().enabled = false;
		sys.TryToActivate(a, b, true);
		Assert.False(b.GetComponent<TriggerObjFall>().enabled);
		// Clearing the flag and stepping one frame moves the level out of the intro, so the
		// repeated call takes effect.
		sys.introSouldBePlayed = false;
		Engine.Step(Dt);
		sys.TryToActivate(a, b, true);
		Assert.True(b.GetComponent<TriggerObjFall>().enabled);
	}

	[Fact]
	public void GooCounterFlashesTouchOverlayFadesPauseTogglesAndMissionsReachGameCenter()
	{
		SystemInit sys = Level();
		IngameUI ui = sys.ingameUI;
		Material m = sys.backGraphs.iconMat;
		// GooBoost tints the goo icon: after 25 frames red is below half and green is full.
		ui.GooBoost();
		Engine.Run(25);
		Assert.True(m.color.r < 0.5f && m.color.g == 1);
		// The overlay starts fully transparent, so its fade-in can be observed.
		Color clear = sys.backGraphs.touch_overlay.color;
		clear.a = 0;
		sys.backGraphs.touch_overlay.color = clear;
		float restY = ui.touchOverlay.localPosition.y;
		ui.ShowTouchControlOverlay(Vector3.zero);
		Engine.Run(5);
		// Depth after five frames of fade-in, used to measure how far the fade-out moves back.
		float fadedInZ = ui.touchOverlay.localPosition.z;
		ui.RemoveTouchControlOverlay();
		Engine.Run(30);
		Assert.False(ui.touchOverlay.GetComponent<Renderer>().enabled);
		Vector3 fadedOut = ui.touchOverlay.localPosition;
		Assert.True(fadedInZ - fadedOut.z > 0.1f);
		Assert.Equal(fadedInZ - fadedOut.z, fadedOut.y - restY, 3);	// the fade-out moves up as it moves back
		// Shown again for 40 frames, the overlay reaches full alpha and the touch point is
		// visible.
		ui.ShowTouchControlOverlay(Vector3.zero);
		Engine.Run(40);
		Assert.True(sys.backGraphs.touch_overlay.color.a >= 0.99f && ui.touchPoint.GetComponent<Renderer>().enabled);
		Assert.Empty(Engine.Exceptions);	// the point is placed by the player
		ui.GooLoose();
		// After GooLoose and then GooNormal, 70 frames bring the icon to yellow, (1, 1, 0, 1).
		ui.GooNormal();
		Engine.Run(70);
		Assert.Equal(new Color(1, 1, 0, 1), m.color);
		ui.RemoveTouchControlOverlay();	// while it waits for its turn
		Engine.Run(30);
		Assert.False(ui.touchOverlay.GetComponent<Renderer>().enabled);

		// The first ShowPause freezes time and enters the pause state. The second closes the pause
		// screen and returns to ingame.
		ui.ShowPause();
		Engine.Step(Dt);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(SystemInit.LevelState.pause, sys.State);
		ui.ShowPause();
		Engine.Run(2);
		Assert.Null(Object.FindObjectOfType<IngamePause>());
		Assert.Equal(SystemInit.LevelState.ingame, sys.State);

		// The local user is authenticated before the missions are reported. Only 12, at 100
		// percent, and 21, at its partial 30, come back, so mission 99 does not appear among the
		// loaded achievements.
		Social.localUser.Authenticate(ok => { });
		ui.MissionGotSolved("12");
		ui.MissionPartialSolved("21", 30);
		ui.MissionGotSolved("99");
		AchievementsLoaded got = new AchievementsLoaded();
		Social.LoadAchievements(got.Take);
		Assert.Equal(2, got.all.Length);
		Assert.Contains(got.all, a => a.id == "12" && a.percentCompleted == 100);
		Assert.Contains(got.all, a => a.id == "21" && System.Math.Abs(a.percentCompleted - 30) < 0.01);
	}

	[Fact]
	public void TouchOverlayStrokesStraightTowardTheGivenSpotWhenShown()
	{
		SystemInit sys = Level();
		IngameUI ui = sys.ingameUI;
		ui.animSpeed = 810;	// a stroke of 1 s
		Camera.main.transform.rotation = Quaternion.Euler(0, 50, 0);	// the spot, seen from the camera, lies aside
		Vector3 spot = new Vector3(0, 0, 30);
		ui.ShowTouchControlOverlay(spot);
		Engine.Run(70);	// stroked out, resting
		Vector3 reached = ui.touchPoint.localPosition;
		ui.SetTouchPointPos(Camera.main.transform.InverseTransformDirection(spot));
		// The stroked-out point and the directly set point must be within 0.2 units of each other.
		Assert.True(Vector3.Distance(reached, ui.touchPoint.localPosition) < 0.2f);
	}

	/// <summary>
	/// Holds the array handed to the LoadAchievements callback.
	/// </summary>
	class AchievementsLoaded
	{
		public UnityEngine.SocialPlatforms.IAchievement[] all;
		public void Take(UnityEngine.SocialPlatforms.IAchievement[] a) { all = a; }
	}

	[Fact]
	public void GoosComeFromTheStartCountEnergyFillsAndLosingTheLastEndsTheGame()
	{
		SystemInit sys = Level();
		IngamePoints points = sys.ingamePoints;
		Assert.Equal("3", points.coPointsDisp.pointsText.text);
		Assert.Equal("3", sys.ingameUI.gooCount.GetComponent<TextMesh>().text);
		Assert.Same(points.soundAtmo01, GameObject.Find("SoundGo").audio.clip);
		points.AddPoints(-2);
		points.AddPoints(2);
		Assert.Equal("3", points.coPointsDisp.pointsText.text);
		Assert.Null(GameObject.Find("GameOverPrefab"));

		// Passing energyWeNeed as the amount should fill the bar within 60 frames.
		sys.IngameHUD.ShowEnergyPointScaleThing((int)sys.inlay.energyWeNeed, 0, Vector3.zero);
		Engine.Run(60);
		Assert.True(points.energyFull);
		Assert.Equal(0.6f, sys.inlay.energyBarReachedMaxParticle.emissionRate, 3);	// the bar is 6 high

		// Kills the goo at index 0 until the list is empty. Two frames each let the death be
		// handled and the list shrink.
		while (sys.swarm.gooObjects.Count > 0)
		{
			sys.swarm.gooObjects[0].GetComponent<IngameSchwarm>().GooIsDead(IngameSchwarm.GooDiesOccasion.deepFall);
			Engine.Run(2);
		}
		Assert.Equal(0, sys.currentGooAmount);
		Assert.True(GameObject.Find("DeathVisualiation").particleEmitter.particleCount > 0);
		Assert.NotNull(GameObject.Find("GameOverPrefab"));
		Assert.Equal("GameOver", SystemMessages.systemMessages.lastMessage);
		// The plant anchor's emission is off once the game is over.
		Assert.False(GameObject.Find("UIAnchor-BottomCenter/Floor/Plantanker").particleSystem.enableEmission);
		Assert.Empty(Engine.Exceptions);
	}

	// a finger on the target until the condition holds
	static void Steer(Transform target, System.Func<bool> done)
	{
		// At most 1200 frames, 20 s at Dt. The first touch is Began and later ones are Moved, each
		// aimed at the target's current screen point.
		for (int i = 0; i < 1200 && !done(); i++)
		{
			Input.SetTouch(0, Camera.main.WorldToScreenPoint(target.position), i == 0 ? TouchPhase.Began : TouchPhase.Moved);
			Engine.Step(Dt);
		}
		// Ends the touch if one is active, then steps one more frame so the release is handled.
		if (Input.touchCount > 0) Input.SetTouch(0, Input.GetTouch(0).position, TouchPhase.Ended);
		Engine.Step(Dt);
	}

	[Fact]
	public void LosingTheSwarmAfterACheckpointStartsOverFromIt()
	{
		SystemInit sys = Level();
		Transform grass = GameObject.Find("Grass").transform, cp = GameObject.Find("CheckPoint").transform;
		Steer(grass, () => !grass.gameObject.activeSelf);
		Engine.Run(120);
		Steer(cp, () => Globals.globals.data.checkpointToPlay.transform == cp);
		// Energy at the checkpoint. The extra 5 added next must be gone after the start-over.
		float energy = sys.inlay.energyWeHave;
		sys.IngameHUD.ShowEnergyPointScaleThing(5, 0, Vector3.zero);
		Engine.Run(60);
		// ToArray takes a copy, because each death removes the goo from the list being walked.
		foreach (GameObject goo in sys.swarm.gooObjects.ToArray())
		{
			goo.GetComponent<IngameSchwarm>().GooIsDead(IngameSchwarm.GooDiesOccasion.deepFall);
			Engine.Run(2);
		}
		Assert.Null(GameObject.Find("GameOverPrefab"));
		Assert.Equal(3, sys.swarm.gooObjects.Count);
		Assert.All(sys.swarm.gooObjects, g => Assert.InRange(Vector3.Distance(g.transform.position, cp.position), 0, 1));
		Assert.Equal("3", sys.ingamePoints.coPointsDisp.pointsText.text);
		Assert.Equal(energy, sys.inlay.energyWeHave);
		Steer(grass, () => !grass.gameObject.activeSelf);
		Engine.Run(120);
		Assert.Equal(energy + 15, sys.inlay.energyWeHave);	// the plant on the way and the grass, eaten again
		Steer(GameObject.Find("LevelEnd").transform, () => LevelEnd.reachedLevelEnd);
		Assert.True(LevelEnd.reachedLevelEnd);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpawningNeedsAFreeSwarm()
	{
		SystemInit sys = Level();
		IngamePoints points = sys.ingamePoints;
		points.AddPoints(-2);	// with one goo left a new one comes at once
		// While invincibility is set, SpawnGoo adds nothing. Once it is cleared, a goo named
		// Goolumbus is added at once.
		sys.swarm.gooSpawn.invincibility = 1;
		points.SpawnGoo();
		Engine.Step(Dt);
		Assert.Equal(3, sys.swarm.gooObjects.Count);
		sys.swarm.gooSpawn.invincibility = 0;
		points.SpawnGoo();
		Assert.Equal(4, sys.swarm.gooObjects.Count);
		Assert.Equal("Goolumbus", sys.swarm.gooObjects[3].name);
		points.AddPoints(2);	// with more goos they divide, one every 2 s, while allowed
		points.SpawnGoo();
		Engine.Run(125);
		Assert.Equal(5, sys.swarm.gooObjects.Count);
		// With invincibility set again, 250 more frames add only one more goo.
		sys.swarm.gooSpawn.invincibility = 1;
		Engine.Run(250);
		Assert.Equal(6, sys.swarm.gooObjects.Count);
		Assert.Null(GameObject.Find("GooCreateParticle(Clone)"));
	}

	[Fact]
	public void EnergyBarShowsItsFillAndTellsOnceThatItIsFull()
	{
		SystemInit sys = Level();
		Inlay bar = sys.inlay;
		bar.CancelInvoke("UpdateEnergy");
		bar.minUpdateSpeed = 45;	// each step closes three quarters of the gap, so the fill eases in
		bar.energyWeHave = bar.energyWeNeed;
		int told = 0;
		for (int i = 0; i < 30; i++)
		{
			sys.ingamePoints.energyFull = false;
			bar.SendMessage("UpdateEnergy");
			Engine.Step(Dt);
			if (sys.ingamePoints.energyFull) told++;
		}
		Assert.Equal(1, told);
		Vector2[] uv = bar.GetComponent<MeshFilter>().sharedMesh.uv;
		// The top UV has x -1 and a y just under 1.
		Assert.InRange(uv[1].y, 0.99f, 0.999f);
		Assert.Equal(new Vector2(-1, uv[1].y), uv[1]);
		Assert.Equal(6, bar.transform.localScale.y);
	}

	/// <summary>
	/// Opens the pause screen and lines its six buttons up three units in front of the camera, 1.5
	/// apart along its right axis from -4 to 3.5. This gives Tap a separate screen point for each
	/// button.
	/// </summary>
	static IngamePause OpenPause(SystemInit sys)
	{
		sys.ingameUI.ShowPause();
		Engine.Step(Dt);
		IngamePause p = Object.FindObjectOfType<IngamePause>();
		Transform c = Camera.main.transform;
		string[] names = { "Play", "Replay", "Menu", "Mute", "ChangeControls", "HowTo" };
		for (int i = 0; i < names.Length; i++)
			p.transform.Find(names[i]).position = c.position + c.forward * 3 + c.right * (i * 1.5f - 4);
		return p;
	}

	[Fact]
	public void PauseScreenShowsMissionsTogglesSoundOpensHowToAndReplays()
	{
		SystemInit sys = Level();
		IngamePause p = OpenPause(sys);
		Transform icon = p.missionIcons[0].transform;
		Engine.Run(10);
		// After ten frames the first mission icon is partway through its scale-up.
		Assert.InRange(icon.localScale.x, 0.1f, 0.2f);
		Assert.False(p.missionIcons[1].gameObject.activeSelf);

		// A separate unmute texture lets the toggle's two states be told apart.
		p.unMuteTexture = new Texture2D(1, 1);
		Material beaker = p.muteButton.transform.Find("beaker").GetComponent<MeshRenderer>().material;
		Tap(p.muteButton.transform);
		Assert.Same(p.unMuteTexture, beaker.mainTexture);
		Tap(p.muteButton.transform);
		Assert.Same(p.muteTexture, beaker.mainTexture);

		Engine.Run(120);	// the overlays wait for their taps
		HUD_PauseSettings.HowToState[] states = { HUD_PauseSettings.HowToState.Found, HUD_PauseSettings.HowToState.Completed, HUD_PauseSettings.HowToState.Completed };
		// Each tap on the first overlay moves the how-to state on, to Found and then Completed
		// twice. The overlay at index i is the one checked sliding in and back to its tween's from
		// position.
		for (int i = 0; i < 3; i++)
		{
			Transform howTo = p.howToOverlay[i].transform;
			Tap(p.howToOverlay[0].transform);
			Assert.Equal(states[i], sys.IngameHUD.pauseSettings.howTo_State);
			Engine.Run(28);
			Assert.InRange(howTo.localPosition.y, 4, 6);	// sliding in
			Engine.Run(40);
			Assert.Equal(howTo.GetComponent<TweenPosition>().from, howTo.localPosition);
		}

		// Replay reloads the level, so a new SystemInit exists afterwards and the time scale is
		// back at 1.
		Tap(p.replayButton.transform);
		sys.ingameUI.ShowPause();
		Engine.Step(Dt);
		Assert.NotSame(sys, SystemInit.GetInstance());
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PausingBeforeTheGooIsFoundHidesItsIcon()
	{
		SystemInit sys = Level();
		// Setting missionState_GooFound to 0 before pausing hides the first mission icon.
		sys.IngameHUD.pauseSettings.missionState_GooFound = 0;
		IngamePause p = OpenPause(sys);
		Assert.False(p.missionIcons[0].gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ControlsButtonFadesToTheMenuAndOverlaysCloseThemselves()
	{
		SystemInit sys = Level();
		IngamePause p = OpenPause(sys);
		Engine.Run(120);
		// The control overlay is opened first. The controls button then shows the loading text
		// while the overlay slides up to (0, 10, 0), and within 150 more frames the menu scene is
		// loaded.
		p.SendMessage("OpenControlOverlay");
		Tap(p.changeControlsButton.transform);
		Assert.True(p.loadingText.activeSelf);
		Engine.Run(28);
		Assert.InRange(p.controlOverlay.transform.localPosition.y, 4, 6);
		Engine.Run(40);
		Assert.Equal(new Vector3(0, 10, 0), p.controlOverlay.transform.localPosition);
		Engine.Run(150);
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
	}
}
