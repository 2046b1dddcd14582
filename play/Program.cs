using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It registers the scenes, loads the first one and steps the
/// frame loop; the full run plays as a player: the loading scene loads the menu, the level's start
/// button is pressed, the swarm is steered by touches to eat, to the checkpoint and to the level end,
/// and the solved level returns to the menu. Options: --scene N starts at scene N, --frames N only
/// steps N frames. It prints what the game logs and what a player sees change.
/// </summary>
public static class Program
{
	const float Dt = 1f / 60f;

	static int gooAmount, scene, playing;
	static CheckPoint checkpoint;

	public static int Main(string[] args)
	{
		return Run(args);
	}

	public static int Run(string[] args)
	{
		int scene = Scenes.Loading, frames = -1;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--scene") scene = int.Parse(args[++i]);
			else if (args[i] == "--frames") frames = int.Parse(args[++i]);
		}
		Engine.Reset();
		Scenes.Register();
		gooAmount = 0;
		checkpoint = null;
		Program.scene = scene;
		playing = LevelButton.levelNrPlaying;
		Engine.LoadNow(scene);

		bool done = true;
		if (frames >= 0)
			Until(() => false, frames);
		else
		{
			if (Application.loadedLevel == Scenes.Loading)
				done = Until(() => Application.loadedLevel == Scenes.Menu && !UnityEngine.Object.FindObjectOfType<EmptyLoadingScene>(), 600, "the menu");
			if (done && Application.loadedLevel == Scenes.Menu)
				done = Until(() => false, 60) && PressStart() && Until(() => Application.loadedLevel == Scenes.Level, 600, "the level");
			if (done && Application.loadedLevel == Scenes.Level)
				done = PlayLevel() && Until(() => Application.loadedLevel == Scenes.Menu, 1200, "the menu after the level") && Until(() => false, 60);
		}
		Say("frames " + Time.frameCount + ", exceptions " + Engine.Exceptions.Count + (done ? "" : ", the run did not finish"));
		return done && Engine.Exceptions.Count == 0 ? 0 : 1;
	}

	static void Say(string line)
	{
		if (Engine.Echo) Console.WriteLine("[play] " + line);
	}

	// steps frames until the condition holds (false when it did not within max frames)
	static bool Until(Func<bool> condition, int max, string what = null)
	{
		for (int i = 0; i < max; i++)
		{
			if (condition()) return true;
			Engine.Step(Dt);
			Watch();
		}
		if (what == null) return true;
		Say("did not reach " + what);
		return false;
	}

	// what a player sees change: the goo count, the checkpoint, the level's state when it is left
	static void Watch()
	{
		if (Application.loadedLevel != scene)
		{
			if (scene == Scenes.Level)
				Say("level " + playing + (EncryptedPlayerPrefs.GetBool("levelState_" + (playing - 1)) ? " solved" : " left unsolved"));
			scene = Application.loadedLevel;
			playing = LevelButton.levelNrPlaying;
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
		foreach (MenuButton b in UnityEngine.Object.FindObjectsOfType<MenuButton>())
		{
			if (b.button != MenuButton.ButtonType.startLevel) continue;
			Say("press " + b.name + " (level " + LevelButton.levelNrPlaying + ")");
			Input.PressButton("Start");
			b.InvokeButton();
			Engine.Step(Dt);
			Input.ReleaseButton("Start");
			return true;
		}
		Say("no start button");
		return false;
	}

	// the intro plays, tutorial slides are tapped away, then the swarm is steered by touch
	static bool PlayLevel()
	{
		SystemInit sys = SystemInit.GetInstance();
		if (!Until(() => { TapTutorial(); return sys.State == SystemInit.LevelState.ingame; }, 6000, "the level's start"))
			return false;
		foreach (string target in new[] { "Grass", "Plant", "CheckPoint", "LevelEnd" })
		{
			GameObject go = GameObject.Find(target);
			Say("steer to " + target);
			bool reached = Until(() =>
			{
				if (Application.loadedLevel != Scenes.Level) return true;
				if (target == "CheckPoint" ? checkpoint == go.GetComponent<CheckPoint>() : !go.activeInHierarchy) return true;
				Touch(go.transform.position);
				return false;
			}, 1800, target);
			Input.SetTouch(0, Vector2.zero, TouchPhase.Ended);
			if (!reached) return false;
		}
		return true;
	}

	static void Touch(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Vector2 pos = new Vector2(Mathf.Clamp(p.x, 0, Screen.width), Mathf.Clamp(p.y, 0, Screen.height));
		Input.SetTouch(0, pos, Input.touchCount == 0 ? TouchPhase.Began : TouchPhase.Moved);
	}

	static void TapTutorial()
	{
		Transform slide = Camera.main ? Camera.main.transform.Find("TutorialSlide/IngameTutorial") : null;
		if (slide && slide.GetComponent<Renderer>().enabled && Input.touchCount == 0 && Time.frameCount % 30 == 0)
		{
			Say("tap the tutorial slide away");
			Input.SetTouch(0, new Vector2(Screen.width / 2, Screen.height / 2), TouchPhase.Began);
			Engine.Step(Dt);
			Input.SetTouch(0, new Vector2(Screen.width / 2, Screen.height / 2), TouchPhase.Ended);
		}
	}
}
