using System.Linq;
using UnityEngine;
using Xunit;

public class SwarmCameraTests : EngineTest
{
	const float Dt = 1f / 60f;
	SystemInit sys;

	// the level scene with its intro over, two seconds in
	void Level()
	{
		Scenes.Register();
		Engine.LoadNow(Scenes.Level);
		sys = SystemInit.GetInstance();
		Engine.Step(Dt);
		sys.introSouldBePlayed = false;
		Engine.Run(120, Dt);
	}

	void Touch(Vector3 world, int frames)
	{
		for (int f = 0; f < frames; f++)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(world);
			Input.SetTouch(0, new Vector2(p.x, p.y), f == 0 ? TouchPhase.Began : TouchPhase.Moved);
			Engine.Step(Dt);
		}
		Input.ClearTouches();
	}

	GameObject[] Goos() { return sys.swarm.gooObjects.ToArray(); }
	float SwarmX() { return Goos().Average(g => g.transform.position.x); }

	// a solid block on the ground layer, with what it does to a goo
	static GameObject Block(Vector3 pos, Vector3 size, System.Action<GameObject> add = null)
	{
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

	// --- J16 swarm ---

	[Fact]
	public void TouchSteersTheSwarmAndATurnHandsTheLeadOn()
	{
		Scenes.Register();
		Engine.LoadNow(Scenes.Level);
		sys = SystemInit.GetInstance();
		Engine.Step(Dt);
		float x0 = SwarmX();
		Touch(new Vector3(8, 0.5f, 0), 60);
		Assert.Equal(SystemInit.LevelState.intro, sys.State);
		Assert.Equal(x0, SwarmX(), 1);

		sys.introSouldBePlayed = false;
		Engine.Run(60, Dt);
		Touch(new Vector3(8, 0.5f, 0), 90);
		Assert.True(SwarmX() > x0 + 5);
		Assert.Equal(3, Goos().Length);
		Assert.True(Vector3.Distance(Goos()[0].transform.position, Goos()[1].transform.position) > 0.3f);

		Touch(new Vector3(1, 0.5f, 0), 8);
		Transform lead = ScriptPlayer.geeChoosen;
		Assert.Equal(Goos().OrderBy(g => g.transform.position.x).First().transform, lead);
		Assert.Equal(lead, ScriptPlayer.Controls.MainGoo);
		Touch(new Vector3(1, 0.5f, 0), 90);
		Assert.True(SwarmX() < 3);
	}

	float MaxYWhileTouching(Vector3 world, int frames)
	{
		float max = float.MinValue;
		for (int f = 0; f < frames; f++)
		{
			Touch(world, 1);
			max = Mathf.Max(max, Goos().Max(g => g.transform.position.y));
		}
		return max;
	}

	[Fact]
	public void Scratch()
	{
		Level();
		var xunit = new System.Collections.Generic.List<string>();
		xunit.Add("plain " + MaxYWhileTouching(new Vector3(8, 0.5f, 0), 90));
		Level();
		Block(new Vector3(3, 1, 0), new Vector3(1, 2, 4), b => b.AddComponent<DoTheObstacleEffect>().flingOut = true);
		xunit.Add("fling " + MaxYWhileTouching(new Vector3(8, 0.5f, 0), 90) + " x " + SwarmX());
		Level();
		Block(new Vector3(3, 1, 0), new Vector3(1, 2, 4), b => b.AddComponent<DoTheObstacleEffect>().flipUp = true);
		xunit.Add("flip " + MaxYWhileTouching(new Vector3(8, 0.5f, 0), 90) + " x " + SwarmX());
		Level();
		Block(new Vector3(3, 1, 0), new Vector3(1, 2, 4), b => b.AddComponent<ObstaclePopPlant>());
		xunit.Add("pop " + MaxYWhileTouching(new Vector3(8, 0.5f, 0), 90) + " x " + SwarmX());
		Level();
		Block(new Vector3(0, 2, 0), new Vector3(6, 1, 4), b => b.AddComponent<DoTheObstacleEffect>());
		Transform main = ScriptPlayer.geeChoosen;
		main.position = new Vector3(main.position.x, 5, 0);
		ParticleSystem ps = main.Find("ParticleSystem_Landing").particleSystem;
		bool played = false; float y = 0;
		for (int f = 0; f < 400; f++) { Engine.Step(Dt); played |= ps.isPlaying; y = main.position.y; if (played) break; }
		xunit.Add("landing " + played + " y " + y);
		xunit.Add("exc " + Engine.Exceptions.Count + " " + string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Take(2)));
		Assert.Fail(string.Join("\n", xunit));
	}
}
