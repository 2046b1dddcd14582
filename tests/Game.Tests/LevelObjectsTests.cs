using System;
using UnityEngine;
using Xunit;

public class LevelObjectsTests : EngineTest
{
	SystemInit sys;

	// the level as play builds it, with the test's objects in the same scene
	void Level(Action extra = null)
	{
		Scenes.Register();
		Engine.RegisterScene(Scenes.Level, "Meadow", () => { Scenes.BuildLevel(); if (extra != null) extra(); });
		Engine.LoadNow(Scenes.Level);
		Engine.Run(10);
		sys = SystemInit.GetInstance();
	}

	GameObject Goo(int i = 0) { return sys.swarm.gooObjects[i]; }

	// puts the goo into the object, moving at the speed given, and steps the frames
	static void Into(GameObject goo, Component c, int frames = 3, float speed = 0)
	{
		goo.transform.position = c.transform.position;
		if (goo.rigidbody) goo.rigidbody.velocity = Vector3.right * speed;
		Engine.Run(frames);
	}

	static void NoExceptions()
	{
		foreach (Exception e in Engine.Exceptions) Console.WriteLine(e);
		NoExceptions();
	}

	static GameObject Obj(string name, float x, float y = 0.5f, float z = 0, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Col<T>(GameObject go, bool trigger = true) where T : Collider
	{
		T c = go.AddComponent<T>();
		c.isTrigger = trigger;
		return c;
	}

	// an animation with one-second clips, the first one its default
	static Animation Anim(GameObject go, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (string n in clips)
		{
			AnimationClip c = new AnimationClip();
			c.name = n;
			c.length = 1;
			a.AddClip(c, n);
			if (!a.clip) a.clip = c;
		}
		return a;
	}

	static IngameObjects Eatable(string name, IngameObjects.CollectionType type, float x, int goos, Transform parent = null)
	{
		GameObject go = Obj(name, x, 0.5f, 0, parent);
		Anim(go, "idle", "flower_grow");
		Col<SphereCollider>(go);
		IngameObjects igo = go.AddComponent<IngameObjects>();
		igo.collectionType = type;
		igo.goosUneed = goos;
		igo.lumberParticles = go.AddComponent<ParticleSystem>();
		return igo;
	}

	// ---- J20 collectables ----

	[Fact]
	public void J20_GooEatsGrassAndLumbersThePlantForEnergy()
	{
		Level();
		IngameObjects grass = GameObject.Find("Grass").GetComponent<IngameObjects>(), plant = GameObject.Find("Plant").GetComponent<IngameObjects>();
		float energy = sys.inlay.energyWeHave;
		Into(Goo(), grass, 180);
		Assert.False(grass.gameObject.activeSelf);
		Assert.Equal(energy + 5, sys.inlay.energyWeHave);
		Into(Goo(), plant, 60);
		Assert.True(plant.gameObject.activeSelf);
		Engine.Run(240);
		Assert.False(plant.gameObject.activeSelf);
		Assert.Equal(energy + 15, sys.inlay.energyWeHave);
		NoExceptions();
	}

	[Fact]
	public void J20_TooFewGoosLeaveItTheSeedIsPlantedAtTheCountAndStartingOverMakesItEatable()
	{
		IngameObjects big = null, seed = null, flower = null;
		Level(() =>
		{
			big = Eatable("Big", IngameObjects.CollectionType.PlantBig, 12, 4);
			seed = Eatable("Seed", IngameObjects.CollectionType.Seed_toPlant, 14, 4);
			flower = Eatable("Flower", IngameObjects.CollectionType.PlantGrowSmall, 0, 2, seed.transform);
			flower.gameObject.SetActive(false);
		});
		Into(Goo(), big, 300);
		Into(Goo(), seed, 30);
		Assert.True(big.gameObject.activeSelf);
		Assert.True(seed.gameObject.activeSelf);
		Assert.False(flower.gameObject.activeSelf);

		sys.currentGooAmount = 4;
		sys.IngameHUD.UpdateHUD();
		Engine.Run(5);
		Assert.False(seed.gameObject.activeSelf);
		Assert.True(flower.gameObject.activeInHierarchy);
		Assert.True(flower.transform.localScale.x < 0.5f);
		Engine.Run(90);
		Assert.Equal(Vector3.one, flower.transform.localScale);

		// eaten grass that the level starts over with can be eaten again once it is shown
		IngameObjects grass = GameObject.Find("Grass").GetComponent<IngameObjects>();
		Into(Goo(), grass, 180);
		grass.StartAllOver();
		grass.gameObject.SetActive(true);
		float energy = sys.inlay.energyWeHave;
		Into(Goo(), grass, 180);
		Assert.False(grass.gameObject.activeSelf);
		Assert.Equal(energy + 5, sys.inlay.energyWeHave);
		NoExceptions();
	}

	[Fact]
	public void J20_PushedObjectMovesOnceAndCostsItsGoos()
	{
		IngameObjects box = null;
		Level(() =>
		{
			box = Eatable("Box", IngameObjects.CollectionType.PushableObj, 12, 0);
			box.GetComponent<SphereCollider>().isTrigger = false;
			box.gameObject.AddComponent<Rigidbody>().useGravity = false;
			box.goosNeededToMove = 1;
			box.movingOffset = 1;
		});
		int goos = sys.currentGooAmount;
		GameObject goo = Goo();
		for (int i = 0; i < 120 && !box.isMovable; i++)
		{
			goo.transform.position = box.transform.position - Vector3.right * 0.8f;
			goo.rigidbody.velocity = Vector3.right * 3;
			Engine.Step(1f / 60);
		}
		Assert.True(box.isMovable);
		Assert.True(box.transform.position.x > 13);
		Assert.False(box.collider.enabled);
		Assert.Equal(goos - 1, sys.currentGooAmount);
		Vector3 at = box.transform.position;
		box.DoMoving(Vector3.right);
		Engine.Run(30);
		Assert.True(Vector3.Distance(at, box.transform.position) < 0.01f);
		box.DestroyLater(true);
		Engine.Run(1);
		Assert.True(box == null);
	}

	// ---- J21 shy grass ----

	[Fact]
	public void J21_ShyGrassHidesFromTheGooAndLetsItGo()
	{
		ShyGrassCore shy = null;
		Level(() =>
		{
			GameObject go = Obj("ShyGrass", 12);
			Col<SphereCollider>(go).enabled = false;
			AnimationEvent small = new AnimationEvent();
			small.functionName = "StaySmall";
			small.time = 1;
			Anim(go, "vanish", "reappear")["vanish"].clip.AddEvent(small);
			shy = go.AddComponent<ShyGrassCore>();
			shy.ao = go.AddComponent<AnimationOffset>();
			shy.ao.play = false;
			shy.eatenAnimationSpeed = 1;
			shy.distanceToVanish = 2;
			GameObject near = Obj("Near", 0, 0, 0, go.transform);
			Col<SphereCollider>(near).radius = 2;
			near.AddComponent<ShyGrassTrigger>();
		});
		PointHelperForGoo helper = Goo().AddComponent<PointHelperForGoo>();
		Into(Goo(), shy);
		AnimationState vanish = shy.ao.animation["vanish"];
		Assert.True(vanish.enabled);
		Goo().transform.position = new Vector3(20, 1, 0);
		Engine.Run(12);
		Assert.Equal(shy.transform, helper.lastShyGrassGone);
		Engine.Run(60);
		Assert.Equal(0, vanish.speed);
		Assert.Equal(1, vanish.time);
		NoExceptions();
	}

	// ---- J22 spike plants ----

	static SpikePlant_Animated SpikePlant(float x, bool alwaysActive)
	{
		GameObject go = Obj("SpikePlantAnimated", x);
		Col<SphereCollider>(go).radius = 1;
		go.AddComponent<AudioSource>();
		GameObject anim = Obj("Anim", 0, 0, 0, go.transform);
		Anim(anim, "anticipation", "attack", "reset");
		anim.AddComponent<AnimationOffset>().play = false;
		SpikePlant_Animated sp = go.AddComponent<SpikePlant_Animated>();
		sp.spikeRoot = Obj("Spikes", 0, 0, 0, go.transform);
		for (int i = 0; i < 2; i++)
		{
			GameObject spike = Obj("Spike", i, 0, 0, sp.spikeRoot.transform);
			spike.AddComponent<Rigidbody>().isKinematic = true;
			spike.AddComponent<SpikeOfPlant_Animated>();
			Obj("Tip", 0, 0, 0, spike.transform);
		}
		sp.camShake = go.AddComponent<CamShakeTrigger>();
		sp.camShakeHitGoo = go.AddComponent<CamShakeTrigger>();
		sp.anticipationSpeed = sp.explosionSpeed = sp.resetSpeed = 1;
		sp.alwaysActive = alwaysActive;
		return sp;
	}

	[Fact]
	public void J22_SpikePlantKillsAFastGooAndAttacks()
	{
		SpikePlant_Animated sp = null, calm = null;
		Level(() => { sp = SpikePlant(12, false); calm = SpikePlant(20, false); });
		GameObject slow = Goo(1), fast = Goo(0);
		Into(slow, calm, 5);
		Assert.Contains(slow, sys.swarm.gooObjects);
		Assert.True(calm.GetComponentInChildren<Animation>().IsPlaying("anticipation"));
		Into(fast, sp, 5, 2);
		Assert.True(fast == null);
		Assert.DoesNotContain(fast, sys.swarm.gooObjects);
		Animation a = sp.GetComponentInChildren<Animation>();
		Assert.True(a.IsPlaying("attack"));
		Engine.Run(70);
		Assert.True(a.IsPlaying("reset"));
		NoExceptions();
	}

	[Fact]
	public void J22_SpikesKillKillTaggedObjectsOnlyWhileDeadly()
	{
		SpikeOfPlant spike = null;
		SpikeOfPlant_Animated spikeA = null;
		IngameObjects[] victims = new IngameObjects[4];
		Level(() =>
		{
			spike = Obj("Spike", 12, 3).AddComponent<SpikeOfPlant>();
			spikeA = Obj("SpikeA", 16, 3).AddComponent<SpikeOfPlant_Animated>();
			foreach (Component c in new Component[] { spike, spikeA })
			{
				c.gameObject.AddComponent<Rigidbody>().useGravity = false;
				Col<BoxCollider>(c.gameObject, false);
				Obj("Tip", 0, 0, 0, c.transform);
			}
			for (int i = 0; i < 4; i++)
			{
				victims[i] = Eatable("Victim", IngameObjects.CollectionType.Grass, 20 + 2 * i, 1);
				victims[i].tag = "KillTag";
				victims[i].collider.isTrigger = false;
			}
		});
		spike.SetDeadly(false);
		spikeA.SetDeadly(false);
		Assert.False(spike.transform.GetChild(0).gameObject.activeSelf);
		Into(victims[0].gameObject, spike);
		Into(victims[1].gameObject, spikeA);
		spike.SetDeadly(true);
		spikeA.SetDeadly(true);
		Assert.True(spike.transform.GetChild(0).gameObject.activeSelf);
		Into(victims[2].gameObject, spike);
		Into(victims[3].gameObject, spikeA);
		Assert.True(victims[0] && victims[1]);
		Assert.True(!victims[2] && !victims[3]);
		NoExceptions();
	}

	// ---- J23 gas plants ----

	static GasOfPlants Gas(float x, bool stay)
	{
		GameObject go = Obj("Gas", x);
		Col<BoxCollider>(go).size = Vector3.one * 2;
		GasOfPlants g = go.AddComponent<GasOfPlants>();
		g.fadeTo = 1;
		g.fadeInDuration = g.fadeOutDuration = 0.5f;
		g.stayActiveDuration = g.stayInactivDuration = 1;
		g.alphaToBecomeDeadly = 0.5f;
		g.justStayActive = stay;
		g.matToFade = new Material(Shader.Find("Diffuse"));
		return g;
	}

	[Fact]
	public void J23_GasKillsTheGooOnceItIsThick()
	{
		GasOfPlants gas = null;
		Level(() => gas = Gas(12, false));
		GameObject goo = Goo();
		Into(goo, gas, 1);
		Assert.Contains(goo, sys.swarm.gooObjects);
		Engine.Run(15);
		Assert.DoesNotContain(goo, sys.swarm.gooObjects);
		NoExceptions();
	}

	[Fact]
	public void J23_GasComesAndGoesUnlessItStays()
	{
		GasOfPlants gas = null, stays = null;
		Engine.Build(() => { gas = Gas(0, false); stays = Gas(5, true); });
		bool[] deadly = new bool[4], stayDeadly = new bool[4];
		float[] at = { 0.1f, 1.0f, 2.2f, 3.4f };
		for (int i = 0; i < 4; i++)
		{
			while (Time.time < at[i]) Engine.Step(1f / 60);
			deadly[i] = gas.collider.enabled;
			stayDeadly[i] = stays.collider.enabled;
		}
		Assert.Equal(new[] { false, true, false, true }, deadly);
		Assert.Equal(new[] { false, true, true, true }, stayDeadly);
		Assert.Equal(1, stays.matToFade.color.a);
	}
}
