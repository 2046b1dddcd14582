using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part and plays the full run as a player would: the menu's start
/// button, the level steered by touch, back to the menu. --scene N starts at scene N, --frames N
/// only steps N frames.
/// </summary>
public static class Program
{
	const float Dt = 1f / 60f;

	static int gooAmount, scene, levelPlaying;
	static CheckPoint checkpoint;

	public static int Main(string[] args) { return Run(args); }

	public static int Run(string[] args)
	{
		int start = Scenes.Loading, frames = -1;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--scene") start = int.Parse(args[++i]);
			else if (args[i] == "--frames") frames = int.Parse(args[++i]);
		}
		Engine.Reset();
		Scenes.Register();
		gooAmount = 0; checkpoint = null; scene = start; levelPlaying = LevelButton.levelNrPlaying;
		Engine.LoadNow(start);

		bool done = true;
		if (frames >= 0)
			Until(() => false, frames);
		else
		{
			if (Application.loadedLevel == Scenes.Loading)
				done = Until(() => Application.loadedLevel == Scenes.Menu && !Object.FindObjectOfType<EmptyLoadingScene>(), 600, "the menu");
			if (done && Application.loadedLevel == Scenes.Menu)
				done = Until(() => false, 60) && PressStart() && Until(() => Application.loadedLevel == Scenes.Level, 600, "the level");
			if (done && Application.loadedLevel == Scenes.Level)
				done = PlayLevel() && BackToMenu() && Until(() => Application.loadedLevel == Scenes.Menu, 1200, "the menu after the level") && Until(() => false, 60);
		}
		Say("frames " + Time.frameCount + ", exceptions " + Engine.Exceptions.Count + (done ? "" : ", the run did not finish"));
		return done && Engine.Exceptions.Count == 0 ? 0 : 1;
	}

	static void Say(string line) { if (Engine.Echo) Console.WriteLine("[play] " + line); }

	// steps frames until the condition holds (false if not within max frames)
	static bool Until(Func<bool> condition, int max, string what = null)
	{
		for (int i = 0; i < max; i++)
		{
			if (condition()) return true;
			Step();
		}
		if (what != null) Say("did not reach " + what);
		return what == null;
	}

	// a frame, and what the player sees change: goo count, checkpoint, the level's state when left
	static void Step()
	{
		Engine.Step(Dt);
		if (Application.loadedLevel != scene)
		{
			if (scene == Scenes.Level)
				Say("level " + levelPlaying + (EncryptedPlayerPrefs.GetBool("levelState_" + (levelPlaying - 1)) ? " solved" : " left unsolved"));
			scene = Application.loadedLevel;
			levelPlaying = LevelButton.levelNrPlaying;
		}
		SystemInit sys = SystemInit.GetInstance();
		if (Application.loadedLevel != Scenes.Level || sys == null) return;
		if (sys.currentGooAmount != gooAmount)
			Say("goos " + gooAmount + " -> " + (gooAmount = sys.currentGooAmount));
		if (Globals.globals && Globals.globals.data.checkpointToPlay != checkpoint && (checkpoint = Globals.globals.data.checkpointToPlay))
			Say("checkpoint reached: " + checkpoint.name);
	}

	// the player presses the level's start button on the level map
	static bool PressStart()
	{
		MenuButton b = Array.Find(Object.FindObjectsOfType<MenuButton>(), m => m.button == MenuButton.ButtonType.startLevel);
		Say("press " + b.name + " (level " + LevelButton.levelNrPlaying + ")");
		Input.PressButton("Start");
		b.InvokeButton();
		Step();
		Input.ReleaseButton("Start");
		return true;
	}

	// after the intro and tutorials, by touch: eat, to the checkpoint, push the box (costs a goo), to
	// the level end
	static bool PlayLevel()
	{
		SystemInit sys = SystemInit.GetInstance();
		GameObject grass = GameObject.Find("Grass"), plant = GameObject.Find("Plant");
		IngameObjects box = GameObject.Find("Box").GetComponent<IngameObjects>();
		return Until(() => { TapTutorial(); return sys.State == SystemInit.LevelState.ingame; }, 6000, "the level's start")
			&& Steer("Grass", () => !grass.activeInHierarchy)
			&& Steer("Plant", () => !plant.activeInHierarchy)
			&& Steer("CheckPoint", () => checkpoint && checkpoint.name == "CheckPoint")
			&& Steer("Box", () => box.isMovable)
			&& Steer("LevelEnd", () => LevelEnd.reachedLevelEnd);
	}

	static bool Steer(string target, Func<bool> done)
	{
		Transform t = GameObject.Find(target).transform;
		Say("steer to " + target);
		bool reached = Until(() =>
		{
			if (Application.loadedLevel != Scenes.Level || done()) return true;
			Touch(Camera.main.WorldToScreenPoint(t.position), Input.touchCount == 0 ? TouchPhase.Began : TouchPhase.Moved);
			return false;
		}, 1800, target);
		if (Input.touchCount > 0) Touch(Input.GetTouch(0).position, TouchPhase.Ended);
		return reached && Application.loadedLevel == Scenes.Level;
	}

	// opens the pause (as the level's pause button would; the game has no script for it), taps the
	// pause screen's menu button and resumes
	static bool BackToMenu()
	{
		IngameUI ui = SystemInit.GetInstance().ingameUI;
		ui.ShowPause();
		Until(() => false, 5);
		IngamePause pause = Object.FindObjectOfType<IngamePause>();
		Say("pause, tap " + pause.menuButton.name + ", resume");
		Tap(ui.uiCam.WorldToScreenPoint(pause.menuButton.transform.position));
		Until(() => false, 5);
		ui.ShowPause();
		return true;
	}

	static void Tap(Vector2 at)
	{
		Touch(at, TouchPhase.Began);
		Step();
		Touch(at, TouchPhase.Ended);
		Step();
	}

	// a finger on the screen, kept within it
	static void Touch(Vector2 at, TouchPhase phase)
	{
		Input.SetTouch(0, new Vector2(Mathf.Clamp(at.x, 0, Screen.width), Mathf.Clamp(at.y, 0, Screen.height)), phase);
	}

	static void TapTutorial()
	{
		Transform slide = Camera.main ? Camera.main.transform.Find("TutorialSlide/IngameTutorial") : null;
		if (slide && slide.renderer.enabled && Input.touchCount == 0 && Time.frameCount % 30 == 0)
		{
			Say("tap the tutorial away");
			Tap(new Vector2(Screen.width / 2, Screen.height / 2));
		}
	}
}
