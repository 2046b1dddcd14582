using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ServicesTests : EngineTest
{
	/// <summary>
	/// Loads the Level scene, runs two frames and returns the SystemInit instance.
	/// </summary>
	static SystemInit Level() { Scenes.Register(); Engine.LoadNow(Scenes.Level); Engine.Run(2); return SystemInit.GetInstance(); }
	/// <summary>
	/// Returns null if the callback has not run by the time LoadScores returns.
	/// </summary>
	static long[] Scores() { long[] s = null; Social.LoadScores("levelsReached", r => s = System.Array.ConvertAll(r, x => x.value)); return s; }
	/// <summary>
	/// Returns -1 when no achievement has the given id.
	/// </summary>
	static double Progress(string id) { double p = -1; Social.LoadAchievements(a => { foreach (IAchievement x in a) if (x.id == id) p = x.percentCompleted; }); return p; }
	/// <summary>
	/// Joins one event's fields as key=value pairs separated by spaces, in the fields' own order.
	/// </summary>
	static string Fields(int i) { return string.Join(" ", System.Linq.Enumerable.Select(Analytics.Events[i].fields, f => f.Key + "=" + f.Value)); }

	[Fact]
	public void GameCenterSignsInAndTakesScoresAndMissionProgress()
	{
		// LevelPlaying is set before the level loads, so the leaderboard ends up holding 3.
		PlayerPrefs.SetInt("LevelPlaying", 3);
		IngameUI ui = Level().ingameUI;
		Assert.True(Social.localUser.authenticated);
		ui.MissionGotSolved("12");
		// Partial progress adds up: two reports of 30 give 60 for "21".
		ui.MissionPartialSolved("21", 30);
		ui.MissionPartialSolved("21", 30);
		ui.FadeOutroIn("12");
		Assert.Equal(100, Progress("12"));
		Assert.Equal(60, Progress("21"), 3);
		Assert.Equal(new long[] { 3 }, Scores());
	}

	[Fact]
	public void SignedOutScoreWaitsForSignInAndLoadedProgressIsKept()
	{
		// With sign-in failing, a submitted score is held back rather than posted.
		Social.authenticationSucceeds = false;
		GameCenterScript gc = null;
		Engine.Build(() => { GameObject go = new GameObject("System"); go.AddComponent<SystemInit>().achievementUdids = new[] { "11" }; gc = go.AddComponent<GameCenterScript>(); });
		gc.SubmitScore("11", 2);
		Assert.Empty(Scores());
		Social.authenticationSucceeds = true;
		// Once sign-in works, the held score of 2 is posted.
		gc.ShowGameCenter();	// signs in instead
		Assert.Equal(0, Social.shownLeaderboardUI);
		Assert.Equal(new long[] { 2 }, Scores());
		// Progress index 0 refers to achievementUdids[0], "11". A second script on another object
		// adds 20 to the 40 already loaded, giving 60.
		gc.SubmitNewProgress(0, 40);
		Engine.Build(() => gc = new GameObject("Next").AddComponent<GameCenterScript>());
		gc.SubmitNewProgress(0, 20);
		Assert.Equal(60, Progress("11"), 3);
	}

	[Fact]
	public void NewUserEventsKeepTheGivenValuesAndLevelEventsTheLevel()
	{
		GA_User user = new GA_User();
		// Null arguments are left out of the event, so each line lists only the values given, in a
		// fixed order.
		user.NewUser(GA_User.Gender.Female, 1990, null);
		user.NewUser(GA_User.Gender.Male, null, 5, "i", null, "p", null, "o", "7", null);
		user.NewUser(GA_User.Gender.Unknown, null, null, null, null, null, null, null, null, null, "pub", null, null, null, null, null, "fb");
		Assert.Equal("gender=Female birth_year=1990", Fields(0));
		Assert.Equal("gender=Male friend_count=5 ios_id=i platform=p os=o os_version=7", Fields(1));
		Assert.Equal("gender=Unknown install_publisher=pub facebook_id=fb", Fields(2));
		PlayerPrefs.SetInt("LevelPlaying", 3);
		SystemInit sys = Level();
		LevelEnd end = Object.FindObjectOfType<LevelEnd>();
		end.Solved("11");	// during the intro it counts for nothing
		Assert.Equal(3, Analytics.Events.Count);
		// Once the intro flag is cleared, Solved sends a design event carrying the playing level,
		// 3.
		sys.introSouldBePlayed = false;
		end.Solved("11");
		Assert.Equal("design: event_id=LEVEL_SUCCESS level=3", Analytics.Events[3].category + ": " + Fields(3));
	}

	// a fresh start: no sheets read yet, the host's settings asset and shipped sheets there
	static void Sheets(params string[] codes)
	{
		// The cached sheets are static, so they are cleared through reflection with a null target
		// before languages are registered.
		typeof(Language).GetField("currentEntrySheets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Scenes.Languages(codes);
	}

	[Fact]
	public void SwitchingLanguageRetextsMeshesAndSwapsAssets()
	{
		Sheets("EN", "DE");
		Texture de = new Texture2D(1, 1);
		Resources.Register("Languages/EN/title", new Texture2D(1, 1));
		Resources.Register("Languages/DE/title", de);
		Material mat = new Material(Shader.Find("Diffuse"));
		// The material starts with the EN texture. LocalizedAsset later swaps it for the texture
		// at the same path under DE.
		mat.mainTexture = Resources.Load<Texture>("Languages/EN/title");
		LocalizedTextMesh play = null, none = null;
		Engine.Build(() =>
		{
			(play = new GameObject("Play").AddComponent<LocalizedTextMesh>()).keyValue = "PLAY";
			(none = new GameObject("None").AddComponent<LocalizedTextMesh>()).keyValue = "NOPE";
			new GameObject("Title").AddComponent<LocalizedAsset>().localizeTarget = mat;
		});
		Assert.Equal("Play", play.GetComponent<TextMesh>().text);
		Language.SwitchLanguage(LanguageCode.DE);
		Assert.Equal("Spielen", play.GetComponent<TextMesh>().text);
		// "NOPE" has no entry, so its mesh is left empty after the switch.
		Assert.Equal("", none.GetComponent<TextMesh>().text);
		Assert.Same(de, mat.mainTexture);
	}

	[Fact]
	public void ALanguageWithoutItsSheetIsNotSwitchedTo()
	{
		// With only the EN sheet present, switching to DE is refused and English text stays in
		// use.
		Sheets("EN");
		Language.SwitchLanguage(LanguageCode.DE);
		Assert.Equal("Touch to continue", Language.Get("TOUCH_TO_CONTINUE"));
	}

	[Fact]
	public void SoundFadesMusicInLowersAndRaisesItAndPlaysSounds()
	{
		Sound s = Level().soundScript;
		AudioSource music = s.audio, atmo = s.transform.GetChild(1).audio;
		// After 80 frames the music and the atmosphere source have faded up into the asserted
		// ranges.
		Engine.Run(80);
		Assert.InRange(music.volume, 0.79f, 0.89f);
		Assert.InRange(atmo.volume, 0.59f, 0.67f);
		Assert.True(s.transform.GetChild(0).audio.isPlaying);
		GameObject shh = new GameObject("Shh");
		// PssShh(true, ..., 0.3) lowers the music to about 0.3. PssShh(false, ..., 1) brings it
		// back to at least 1 and destroys the passed object, which Unity's bool conversion then
		// reports as false.
		s.PssShh(true, shh, 0.3f);
		Engine.Run(80);
		Assert.InRange(music.volume, 0.2f, 0.31f);
		s.PssShh(false, shh, 1);
		Engine.Run(80);
		Assert.True(music.volume >= 1 && !shh);
		s.StartCoroutine("Fadeout_bgSource", atmo.gameObject);
		Engine.Run(80);
		Assert.InRange(atmo.volume, -0.01f, 0.01f);
		// The music source takes the given volume of 0.5 for an ordinary clip, but reads 0.3 after
		// the cannot-do sound.
		s.PlaySound(AudioClip.Create("a", 44100, 1, 44100, false, false), 0.5f);
		Assert.Equal(0.5f, music.volume);
		s.PlaySound(s.cannotDoSound, 0.9f);
		Assert.Equal(0.3f, music.volume);
	}

	[Fact]
	public void SoundsAtAPlaceDelayedSoundsAndDynamicVolumes()
	{
		GameObject player = null;
		Sound s = null;
		DynamicSound dyn = null;
		Engine.Build(() =>
		{
			(player = new GameObject("Player")).tag = "Player";
			s = new GameObject("Sound").AddComponent<Sound>();
			dyn = new GameObject("Dyn").AddComponent<DynamicSound>();
			// Source A sits on Dyn at the origin and source B on the player. Each falls from full
			// at its min distance to zero at its max: at x = 10, A gives (15 - 10) / (15 - 5) =
			// 0.5 and B is full. At x = 20, A is 0 and B gives (25 - 20) / (25 - 15) = 0.5.
			dyn.source_a = dyn.gameObject.AddComponent<AudioSource>();
			dyn.source_b = player.AddComponent<AudioSource>();
			dyn.maxSoundSourceA = dyn.maxSoundSourceB = 1;
			dyn.minDistSourceA = 5; dyn.maxDistSourceA = dyn.minDistSourceB = 15; dyn.maxDistSourceB = 25;
		});
		Sound.BrividorAudioSettings set = new Sound.BrividorAudioSettings { volume = 0.7f, pitch = 1, minDist = 1, maxDist = 50 };
		// 11025 samples at 44100 Hz make a 0.25 s clip, shorter than the 0.5 s delay of the second
		// sound.
		AudioClip clip = AudioClip.Create("c", 11025, 1, 44100, false, false);
		s.PlaySoundAtPos(clip, Vector3.one, set);
		s.PlaySoundAtPosDelayed(clip, Vector3.zero, set, 0.5f);
		Assert.Equal(0.7f, GameObject.Find("Sound/soundAtPos").audio.volume);
		Engine.Run(20);
		Assert.Null(GameObject.Find("Sound/soundAtPos"));	// gone after its clip, the delayed one not yet there
		player.transform.position = new Vector3(10, 0, 0);
		Engine.Run(12);
		Assert.NotNull(GameObject.Find("Sound/soundAtPos"));
		Assert.Equal("0.5 1", dyn.source_a.volume + " " + dyn.source_b.volume);
		player.transform.position = new Vector3(20, 0, 0);
		Engine.Run(1);
		Assert.Equal("0 0.5", dyn.source_a.volume + " " + dyn.source_b.volume);
	}

	[Fact]
	public void ADelayedSoundFadesOutAndGoesEvenOnceItsPitchPassesFive()
	{
		GameObject player = null;
		Sound s = null;
		Engine.Build(() =>
		{
			(player = new GameObject("Player")).tag = "Player";
			s = new GameObject("Sound").AddComponent<Sound>();
		});
		player.transform.position = new Vector3(9, 0, 0);
		Sound.BrividorAudioSettings set = new Sound.BrividorAudioSettings { volume = 1, pitch = 1, minDist = 1, maxDist = 10 };
		// 441000 samples at 44100 Hz make a 10 s clip, started at once with the player at 9 of a
		// 10 max distance.
		s.PlaySoundAtPosDelayed(AudioClip.Create("c", 441000, 1, 44100, false, false), Vector3.zero, set, 0);
		Engine.Run(1080);
		AudioSource src = GameObject.Find("Sound/soundAtPos").audio;
		Assert.True(src.pitch >= 5);
		Engine.Run(900);
		// The destroyed source compares equal to null through Unity's overloaded equality. No
		// exception may be logged along the way.
		Assert.True(src == null);
		Assert.Empty(Engine.Exceptions);
	}
}
