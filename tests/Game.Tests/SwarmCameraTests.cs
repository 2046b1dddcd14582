/*
 * Drives the level scene one fixed frame at a time to check the goo swarm and the game camera.
 * Level reloads the scene and plays past the intro, Touch holds one screen touch on a world point,
 * and Block adds a box collider on layer 12 with an optional setup step. Every Level call replaces
 * sys, so each case after it works on the freshly loaded SystemInit and its swarm. The assertions
 * read goo positions, velocities and GooControls states, and the camera's position and shake
 * fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SwarmCameraTests : EngineTest
{
	/// <summary>
	/// One frame at 60 frames per second; the frame counts below depend on it, for example 240
	/// frames is four seconds.
	/// </summary>
	const float Dt = 1f / 60f;
	SystemInit sys;

	// the level scene with its intro over (its fade-out puts the goos at the start), four seconds in
	void Level()
	{
		Scenes.Register();
		Engine.LoadNow(Scenes.Level);
		sys = SystemInit.GetInstance();
		// The intro flag is cleared only after one step has run on the loaded scene.
		Engine.Step(Dt);
		sys.introSouldBePlayed = false;
		Engine.Run(240, Dt);
	}

	void Touch(Vector3 world, int frames)
	{
		for (int f = 0; f < frames; f++)
		{
			// The world point is projected again on every frame, so the touch stays on the same
			// spot in the world while the camera moves.
			Vector3 p = Camera.main.WorldToScreenPoint(world);
			// Only the first frame reports Began and the rest report Moved, so the frames form one
			// held touch.
			Input.SetTouch(0, new Vector2(p.x, p.y), f == 0 ? TouchPhase.Began : TouchPhase.Moved);
			Engine.Step(Dt);
		}
		// Clearing the touches means the next Touch call starts with a new Began.
		Input.ClearTouches();
	}

	GameObject[] Goos() { return sys.swarm.gooObjects.ToArray(); }
	/// <summary>
	/// The mean x of every goo in the swarm's list, used as the swarm's horizontal position.
	/// </summary>
	float SwarmX() { return Goos().Average(g => g.transform.position.x); }

	// a solid block on the ground layer, with what it does to a goo
	static GameObject Block(Vector3 pos, Vector3 size, System.Action<GameObject> add = null)
	{
		// This is set inside the Build callback and read after Build returns.
		GameObject go = null;
		Engine.Build(() => {
			go = new GameObject("Block", typeof(BoxCollider));
			go.layer = 12;
			go.transform.position = pos;
			go.GetComponent<BoxCollider>().size = size;
			if (add != null) add(go);
		});
		return go;
	}

	// --- swarm ---

	[Fact]
	public void TouchSteersTheSwarmAndATurnHandsTheLeadOn()
	{
		Scenes.Register();
		Engine.LoadNow(Scenes.Level);
		sys = SystemInit.GetInstance();
		Engine.Step(Dt);
		// Here Level is not used, so the intro is still on: 60 frames of touch must leave the
		// state at intro and the mean x within 1 of where it started.
		float x0 = SwarmX();
		Touch(new Vector3(8, 0.5f, 0), 60);
		Assert.Equal(SystemInit.LevelState.intro, sys.State);
		Assert.Equal(x0, SwarmX(), 1);

		// Clearing the flag and running one second ends the intro, and the same touch must then
		// move the mean x by more than 5.
		sys.introSouldBePlayed = false;
		Engine.Run(60, Dt);
		Touch(new Vector3(8, 0.5f, 0), 90);
		Assert.True(SwarmX() > x0 + 5);
		Assert.Equal(3, Goos().Length);
		// The first two goos must stay more than 0.3 apart, so the swarm has not collapsed onto
		// one point.
		Assert.True(Vector3.Distance(Goos()[0].transform.position, Goos()[1].transform.position) > 0.3f);

		// Touching at x 1, behind the swarm, for 8 frames is the turn: the leftmost goo must
		// become geeChoosen and the controls' MainGoo.
		Touch(new Vector3(1, 0.5f, 0), 8);
		Transform lead = ScriptPlayer.geeChoosen;
		Assert.Equal(Goos().OrderBy(g => g.transform.position.x).First().transform, lead);
		Assert.Equal(lead, ScriptPlayer.Controls.MainGoo);
		Touch(new Vector3(1, 0.5f, 0), 90);
		Assert.True(SwarmX() < 3);
	}

	/// <summary>
	/// Touches toward x 8 one frame at a time and returns the highest upward velocity any goo
	/// reached; below 0.5 on flat ground is the baseline the obstacle cases compare against.
	/// </summary>
	float PeakUpSpeed(int frames)
	{
		float max = 0;
		for (int f = 0; f < frames; f++)
		{
			Touch(new Vector3(8, 0.5f, 0), 1);
			max = Mathf.Max(max, Goos().Max(g => g.rigidbody.velocity.y));
		}
		return max;
	}

	[Fact]
	public void ObstaclesFlingFlipAndPopGoosAndALandingSparkles()
	{
		Level();
		Assert.True(PeakUpSpeed(60) < 0.5f);
		Level();
		// The block at x 3 is 2 high and stands across the path; with flingOut, flipUp or a pop
		// plant, the peak upward speed must exceed 3, 3 and 1 in turn.
		Block(new Vector3(3, 1, 0), new Vector3(1, 2, 4), b => b.AddComponent<DoTheObstacleEffect>().flingOut = true);
		Assert.True(PeakUpSpeed(60) > 3);
		Level();
		Block(new Vector3(3, 1, 0), new Vector3(1, 2, 4), b => b.AddComponent<DoTheObstacleEffect>().flipUp = true);
		Assert.True(PeakUpSpeed(60) > 3);
		Level();
		Block(new Vector3(3, 1, 0), new Vector3(1, 2, 4), b => b.AddComponent<ObstaclePopPlant>());
		Assert.True(PeakUpSpeed(60) > 1);

		// scenery that slides gives way to the goos that push it
		Level();
		GameObject slide = Block(new Vector3(3, 1, 0), new Vector3(1, 2, 4), b => { b.AddComponent<DoTheObstacleEffect>(); b.AddComponent<SceneryTransformController>().sliding = true; });
		PeakUpSpeed(60);
		Assert.True(slide.transform.position.x > 3.5f);

		Level();
		// This block's top is at y 2.5; the main goo dropped from y 5 must start its landing
		// particles within 400 frames and end up at y 3 to one decimal.
		Block(new Vector3(0, 2, 0), new Vector3(6, 1, 4), b => b.AddComponent<DoTheObstacleEffect>());
		Transform main = ScriptPlayer.geeChoosen;
		main.position = new Vector3(main.position.x, 5, 0);
		ParticleSystem landing = main.Find("ParticleSystem_Landing").particleSystem;
		for (int f = 0; f < 400 && !landing.isPlaying; f++) Engine.Step(Dt);
		Assert.True(landing.isPlaying);
		Assert.Equal(3f, main.position.y, 1);
	}

	[Fact]
	public void GoosOutOfTheSwarmAreLostAndDie()
	{
		Level();
		Transform main = ScriptPlayer.geeChoosen;
		GameObject[] followers = Goos().Where(g => g.transform != main).ToArray();
		// The ledge sits 7.5 above the main goo, and the follower placed 8 above rests on it,
		// apart from the swarm; it must still be controlable after 120 frames and inControlable
		// after 220, leaving 2 controllable goos.
		GameObject ledge = Block(main.position + new Vector3(0, 7.5f, 0), new Vector3(10, 1, 10));
		followers[0].transform.position = main.position + new Vector3(0, 8, 0);
		Engine.Run(120, Dt);
		Assert.Equal(GooControls.GooState.controlable, followers[0].GetComponent<GooControls>().state);
		Engine.Run(100, Dt);
		Assert.Equal(GooControls.GooState.inControlable, followers[0].GetComponent<GooControls>().state);
		Assert.Equal(2, ScriptPlayer.Controls.GetAllControlableGoos().Length);

		// back in the swarm it is controllable again
		Object.Destroy(ledge);
		Engine.Run(300, Dt);
		Assert.Equal(GooControls.GooState.controlable, followers[0].GetComponent<GooControls>().state);

		// out for more than 2.5 s, it does not survive hitting an obstacle
		Block(main.position + new Vector3(0, 7.5f, 0), new Vector3(10, 1, 10));
		followers[1].transform.position = main.position + new Vector3(0, 8, 0);
		int lost = IngamePoints.goosLostThisRun;
		// 170 frames is about 2.8 s away from the swarm, past the 2.5 s the comment above gives;
		// the small obstacle 0.7 to its right must then destroy it within two frames and add one
		// to goosLostThisRun.
		Engine.Run(170, Dt);
		Block(followers[1].transform.position + new Vector3(0.7f, 0, 0), new Vector3(0.5f, 1, 1), b => b.AddComponent<DoTheObstacleEffect>());
		Engine.Run(2, Dt);
		// A destroyed GameObject converts to false in Unity, so this checks that the goo is gone.
		Assert.False(followers[1]);
		Assert.Equal(2, Goos().Length);
		Assert.Equal(lost + 1, IngamePoints.goosLostThisRun);

		// a dead main goo hands the lead on, and the camera follows the new one
		main.GetComponent<IngameSchwarm>().GooIsDead(IngameSchwarm.GooDiesOccasion.hitByRock);
		Engine.Step(Dt);
		// followers[1] is gone by now, so followers[0] is the only goo left to take the lead.
		Assert.Equal(followers[0].transform, ScriptPlayer.geeChoosen);
		Assert.Equal(followers[0].transform, ScriptPlayer.Controls.MainGoo);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheLeadGoesToAControllableGooALostOneOnlyWhenNoOtherLives()
	{
		Level();
		GameObject lost = Goos()[0];
		// The goo is lifted 6.6 and marked inControlable; ChooseMainGoo must pass it over while
		// others are controllable and choose it once all of them are inControlable.
		lost.transform.position += Vector3.up * 6.6f;
		lost.GetComponent<GooControls>().state = GooControls.GooState.inControlable;
		ScriptPlayer.Controls.ChooseMainGoo(Vector3.up, Vector3.zero);	// the turn and a dying main goo call it
		Assert.NotSame(lost.transform, ScriptPlayer.geeChoosen);
		foreach (GameObject g in Goos()) g.GetComponent<GooControls>().state = GooControls.GooState.inControlable;
		ScriptPlayer.Controls.ChooseMainGoo(Vector3.up, Vector3.zero);
		Assert.Same(lost.transform, ScriptPlayer.geeChoosen);
	}

	[Fact]
	public void FollowersRollThemselvesAndAMovingBlockCarriesTheGoosItTouches()
	{
		Level();
		Touch(new Vector3(8, 0.5f, 0), 10);
		// After 10 frames of touch, the summed angular speed of the goos that are not the main one
		// must exceed 5.
		Assert.True(Goos().Where(g => g.transform != ScriptPlayer.geeChoosen).Sum(g => g.rigidbody.angularVelocity.magnitude) > 5);

		Level();
		// The blocking block at x 1.4 moves left at 2 without gravity; over 30 frames some goo's x
		// velocity must drop below -0.3.
		Block(new Vector3(1.4f, 1, 0), new Vector3(1, 2, 4), b => {
			b.AddComponent<DoTheObstacleEffect>().blocking = true;
			b.AddComponent<Rigidbody>().useGravity = false;
			b.rigidbody.velocity = Vector3.left * 2;
		});
		float vx = 0;
		for (int f = 0; f < 30; f++)
		{
			Engine.Step(Dt);
			vx = Mathf.Min(vx, Goos().Min(g => g.rigidbody.velocity.x));
		}
		Assert.True(vx < -0.3f);
	}

	// --- camera ---

	[Fact]
	public void CameraRisesByTheLowestGooAndStaysWhenNoGooIsControllable()
	{
		Level();
		Block(new Vector3(5, 7.5f, 0), new Vector3(12, 1, 10));
		GooControls[] c = ScriptPlayer.Controls.allGooControls;
		c[0].transform.position += Vector3.up * 8;	// the main goo and the last one climb, the middle one stays below
		c[2].transform.position += Vector3.up * 8;
		Engine.Run(10, Dt);
		// The ledge spans x -1 to 11 with its top at y 8; with one goo left below, maxDistToTarget
		// must come out between 6 and 9.
		Assert.InRange(sys.gameCamera.maxDistToTarget, 6, 9);

		// paused with no goo controllable, a new start keeps the camera where it was
		sys.ingameUI.ShowPause();
		Engine.Step(Dt);
		// The height is taken after the pause has had a step; making every goo inControlable and
		// restarting must keep it to two decimals.
		float y = sys.gameCamera.transform.position.y;
		foreach (GooControls g in c) g.state = GooControls.GooState.inControlable;
		sys.gameCamera.StartIngameAgain();
		Engine.Step(Dt);
		Assert.Equal(y, sys.gameCamera.transform.position.y, 2);
	}

	// the swarm climbs onto a ledge 8 higher
	void Climb()
	{
		// The same ledge as in the case above, with its top at y 8; lifting every goo by 8 puts
		// the whole swarm on it.
		Block(new Vector3(5, 7.5f, 0), new Vector3(12, 1, 10));
		foreach (GameObject g in Goos()) g.transform.position += Vector3.up * 8;
	}

	[Fact]
	public void CameraFollowsTheSwarmUpMovesToAnObjectAndBack()
	{
		Level();
		float y0 = Camera.main.transform.position.y;
		// The camera starts 4.5 to 5.5 above the main goo; after the climb it must be 8 higher,
		// rounded to whole units, and at x 5.
		Assert.InRange(y0, ScriptPlayer.geeChoosen.position.y + 4.5f, ScriptPlayer.geeChoosen.position.y + 5.5f);
		Climb();
		Engine.Run(300, Dt);
		Assert.Equal(y0 + 8, Camera.main.transform.position.y, 0);
		Assert.Equal(5, Camera.main.transform.position.x, 0);

		GameObject rock = Block(new Vector3(5, 20, 0), Vector3.one);
		// StartMovingObject must also make the rock the controls' gooControlSphere;
		// EndMovingObject must hand it back to geeChoosen, and the camera must return to its
		// height above the ledge.
		sys.gameCamera.StartMovingObject(rock.transform, rock.transform.position);
		Assert.Equal(rock.transform, ScriptPlayer.Controls.gooControlSphere);
		Engine.Run(300, Dt);
		Assert.True(Camera.main.transform.position.y > 20);

		sys.gameCamera.EndMovingObject();
		Assert.Equal(ScriptPlayer.geeChoosen, ScriptPlayer.Controls.gooControlSphere);
		Engine.Run(400, Dt);
		Assert.Equal(y0 + 8, Camera.main.transform.position.y, 0);
	}

	[Fact]
	public void StoppedCameraStaysUntilItIsSetAndStartedAgain()
	{
		Level();
		float y0 = Camera.main.transform.position.y;
		// Once stopped, the camera must hold its height to two decimals through the climb; only
		// SetCamTo followed by StartIngameAgain lets it follow again.
		sys.gameCamera.StopCamera();
		Climb();
		Engine.Run(300, Dt);
		Assert.Equal(y0, Camera.main.transform.position.y, 2);

		sys.gameCamera.SetCamTo(ScriptPlayer.geeChoosen.position, Quaternion.identity);
		sys.gameCamera.StartIngameAgain();
		Engine.Run(300, Dt);
		Assert.Equal(y0 + 8, Camera.main.transform.position.y, 0);
	}

	[Fact]
	public void ShakeKicksTheCameraItsNumberOfTimesOnlyWhileIngame()
	{
		Level();
		IngameCamera cam = sys.gameCamera;
		cam.ScriptShake(3, Vector3.one, Vector3.one, 1, false);
		// A second call while 3 shakes are still set must leave shakeQuantity at 3.
		cam.ScriptShake(9, Vector3.one, Vector3.one, 1, false);
		Assert.Equal(3, cam.shakeQuantity);
		// The set gathers each distinct iTween component seen on the camera over 120 frames, so
		// its count is the number of kicks.
		var kicks = new System.Collections.Generic.HashSet<iTween>();
		for (int f = 0; f < 120; f++)
		{
			Engine.Step(Dt);
			kicks.UnionWith(Camera.main.GetComponents<iTween>());
		}
		Assert.Equal(3, kicks.Count);
		Assert.NotEqual(Quaternion.identity, Camera.main.transform.rotation);
		Assert.False(cam.shake);

		// While paused, a new shake stays pending (shake true) and the camera must get no iTween
		// at all.
		sys.ingameUI.ShowPause();
		Engine.Step(Dt);
		cam.ScriptShake(2, Vector3.one, Vector3.one, 1, false);
		Engine.Run(60, Dt);
		Assert.True(cam.shake);
		Assert.Empty(Camera.main.GetComponents<iTween>());
	}
}
