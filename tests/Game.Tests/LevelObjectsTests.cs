/*
 * Checks the level's objects in the real level scene or in a bare built scene: eatable plants,
 * seeds, spikes, gas, seed pads, falling platforms, rocks and camera shake. Level re-registers the
 * level scene so the scene builder and then the test's extra setup run in the same build; it then
 * runs ten frames and keeps SystemInit in sys, which Goo needs. Into puts a goo at an object with
 * an optional speed along +x and runs frames. Obj, Col, Anim, Eatable and Gel build minimal
 * objects, so each test sets only the fields it checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using CT = IngameObjects.CollectionType;

public class LevelObjectsTests : EngineTest
{
	/// <summary>
	/// Set only by Level. Tests that build with Engine.Build alone leave it null and never call
	/// Goo.
	/// </summary>
	SystemInit sys;

	// the level as play builds it, with the test's objects in the same scene
	void Level(Action extra = null)
	{
		Scenes.Register();
		// The extra action runs inside the same scene build, so its objects already exist when the
		// level's components start.
		Engine.RegisterScene(Scenes.Level, "Meadow", () => { Scenes.BuildLevel(); if (extra != null) extra(); });
		Engine.LoadNow(Scenes.Level);
		Engine.Run(10);
		sys = SystemInit.GetInstance();
		sys.ingameUI.StopAllCoroutines();	// the intro is held: its end would put the goos back at the start
	}

	/// <summary>
	/// Goos by index in the swarm list. Indices shift when a goo dies and is removed.
	/// </summary>
	GameObject Goo(int i = 0) { return sys.swarm.gooObjects[i]; }

	// puts the goo into the object, moving at the speed given, and steps the frames
	static void Into(GameObject goo, Component c, int frames = 3, float speed = 0)
	{
		// The goo is placed at the object's centre. Only a goo with a rigidbody gets the velocity
		// along +x.
		goo.transform.position = c.transform.position;
		if (goo.rigidbody) goo.rigidbody.velocity = Vector3.right * speed;
		Engine.Run(frames);
	}

	static GameObject Obj(string name, float x, float y = 0.5f, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Defaults to a trigger, since most objects here are entered rather than hit.
	/// </summary>
	static T Col<T>(GameObject go, bool trigger = true) where T : Collider
	{
		T c = go.AddComponent<T>();
		c.isTrigger = trigger;
		return c;
	}

	// an animation of one-second clips that does not start by itself, with its offset script
	static AnimationOffset Anim(GameObject go, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		// Automatic play is off, so nothing plays until the script under test starts it.
		a.playAutomatically = false;
		foreach (string n in clips)
		{
			a.AddClip(new AnimationClip { name = n, length = 1 }, n);
			// The first name added becomes the default clip.
			if (!a.clip) a.clip = a[n].clip;
		}
		AnimationOffset ao = go.AddComponent<AnimationOffset>();
		// play = false keeps AnimationOffset from starting the clip as well.
		ao.play = false;
		return ao;
	}

	/// <summary>
	/// An IngameObjects of the given type at x, with a trigger sphere, a default flower_grow clip
	/// and a ParticleSystem as lumberParticles. goos is the number of goos it needs.
	/// </summary>
	static IngameObjects Eatable(CT type, float x, int goos, Transform parent = null)
	{
		GameObject go = Obj(type.ToString(), x, 0.5f, parent);
		Animation a = go.AddComponent<Animation>();
		a.AddClip(a.clip = new AnimationClip { name = "flower_grow", length = 1 }, "flower_grow");
		Col<SphereCollider>(go);
		IngameObjects igo = go.AddComponent<IngameObjects>();
		igo.collectionType = type;
		igo.goosUneed = goos;
		igo.lumberParticles = go.AddComponent<ParticleSystem>();
		return igo;
	}

	// the goo's gel, what seed and rock triggers react to
	static void Gel(GameObject goo)
	{
		// A child at the goo's centre, tagged GooGel, carrying a trigger sphere.
		GameObject gel = Obj("Gel", 0, 0, goo.transform);
		gel.tag = "GooGel";
		Col<SphereCollider>(gel);
	}

	/// <summary>
	/// FindObjectsOfType counts only active objects.
	/// </summary>
	static int Count<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }

	[Fact]
	public void GooEatsGrassAndLumbersThePlantForEnergy()
	{
		Level();
		GameObject grass = GameObject.Find("Grass"), plant = GameObject.Find("Plant");
		float energy = sys.inlay.energyWeHave;
		Into(Goo(), grass.transform, 180);
		Assert.False(grass.activeSelf);
		Assert.Equal(energy + 5, sys.inlay.energyWeHave);
		Into(Goo(), plant.transform, 60);
		Assert.True(plant.activeSelf);
		Engine.Run(240);
		Assert.False(plant.activeSelf);
		Assert.Equal(energy + 15, sys.inlay.energyWeHave);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TooFewGoosLeaveItTheSeedIsPlantedAtTheCountAndStartingOverRegrowsAndMakesItEatable()
	{
		IngameObjects big = null, seed = null, flower = null;
		Level(() =>
		{
			big = Eatable(CT.PlantBig, 12, 4);
			seed = Eatable(CT.Seed_toPlant, 14, 4);
			flower = Eatable(CT.PlantGrowSmall, 0, 2, seed.transform);
			flower.gameObject.SetActive(false);
		});
		Into(Goo(), big, 300);
		Into(Goo(), seed, 30);
		Assert.True(big.gameObject.activeSelf && seed.gameObject.activeSelf && !flower.gameObject.activeSelf);
		sys.currentGooAmount = 4;
		sys.IngameHUD.UpdateHUD();
		Engine.Run(5);
		Assert.False(seed.gameObject.activeSelf);
		Assert.True(flower.gameObject.activeInHierarchy && flower.transform.localScale.x < 0.5f);
		Engine.Run(90);
		Assert.Equal(Vector3.one, flower.transform.localScale);
		flower.StartAllOver();	// as the checkpoint's start-over calls it: the plant grows again
		// StartAllOver sets the scale back to 0.1 at once, and 90 frames regrow it to full.
		Assert.Equal(0.1f, flower.transform.localScale.x);
		Engine.Run(90);
		Assert.Equal(Vector3.one, flower.transform.localScale);

		GameObject grass = GameObject.Find("Grass");
		Into(Goo(), grass.transform, 180);
		// Grass started over and reactivated yields its 5 energy again.
		grass.GetComponent<IngameObjects>().StartAllOver();
		grass.SetActive(true);
		float energy = sys.inlay.energyWeHave;
		Into(Goo(), grass.transform, 180);
		Assert.Equal(energy + 5, sys.inlay.energyWeHave);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StartingOverNeedsNoPauseScriptNorAudioSettings()
	{
		IngameObjects head = null, grass = null;
		Level(() =>
		{
			head = Eatable(CT.PlantHead, 12, 2);
			grass = Eatable(CT.Grass, 16, 1);
			Obj("Audio", 0).AddComponent<IngameAudio>();
		});
		// The level holds an IngameAudio but no pause or audio-setting objects, and StartAllOver
		// must still not throw.
		head.StartAllOver();
		grass.StartAllOver();
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PushedObjectMovesOnceAndCostsItsGoos()
	{
		IngameObjects box = null;
		Level(() =>
		{
			box = Eatable(CT.PushableObj, 12, 0);
			box.collider.isTrigger = false;
			box.gameObject.AddComponent<Rigidbody>().useGravity = false;
			box.goosNeededToMove = 1;
			box.movingOffset = 1;
		});
		int goos = sys.currentGooAmount;
		// Each frame the goo is put 0.8 to the left of the box, moving right at 3, until the box
		// becomes movable or 120 frames pass. The box should then be past x = 13 with its collider
		// off and one goo spent.
		for (int i = 0; i < 120 && !box.isMovable; i++)
		{
			Goo().transform.position = box.transform.position - Vector3.right * 0.8f;
			Goo().rigidbody.velocity = Vector3.right * 3;
			Engine.Step(1f / 60);
		}
		Assert.True(box.isMovable && box.transform.position.x > 13 && !box.collider.enabled);
		Assert.Equal(goos - 1, sys.currentGooAmount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ShyGrassHidesFromTheGooAndLetsItGo()
	{
		ShyGrassCore shy = null;
		Level(() =>
		{
			GameObject go = Obj("ShyGrass", 12);
			Col<SphereCollider>(go).enabled = false;
			shy = go.AddComponent<ShyGrassCore>();
			// vanish and reappear last one second each, and an event at the end of vanish calls
			// StaySmall.
			shy.ao = Anim(go, "vanish", "reappear");
			shy.ao.animation["vanish"].clip.AddEvent(new AnimationEvent { functionName = "StaySmall", time = 1 });
			shy.eatenAnimationSpeed = 1;
			shy.distanceToVanish = 2;
			// The radius-2 child trigger is the near zone that tells the grass a goo is close.
			GameObject near = Obj("Near", 0, 0, go.transform);
			Col<SphereCollider>(near).radius = 2;
			near.AddComponent<ShyGrassTrigger>();
		});
		PointHelperForGoo helper = Goo().AddComponent<PointHelperForGoo>();
		Into(Goo(), shy);
		AnimationState vanish = shy.ao.animation["vanish"];
		Assert.True(vanish.enabled);
		// Moved well outside the near zone: after 12 frames the helper records this grass as the
		// last one gone.
		Goo().transform.position = new Vector3(20, 1, 0);
		Engine.Run(12);
		Assert.Equal(shy.transform, helper.lastShyGrassGone);
		Engine.Run(60);
		// vanish is held at its end, with speed 0 and time 1.
		Assert.True(vanish.speed == 0 && vanish.time == 1);

		// two goos tracked at once: each is let go when it leaves
		PointHelperForGoo second = Goo(1).AddComponent<PointHelperForGoo>();
		Goo().transform.position = Goo(1).transform.position = shy.transform.position;
		shy.EnteredTrigger(Goo().transform);
		// ReEnable between the two entries, so the second goo is tracked while the first still is.
		shy.SendMessage("ReEnable");
		shy.EnteredTrigger(Goo(1).transform);
		for (int i = 0; i < 2; i++)
		{
			Goo(i).transform.position = new Vector3(20, 1, 0);
			Engine.Run(12);
		}
		Assert.Equal(shy.transform, second.lastShyGrassGone);
		// a goo still near when the grass is small is let go then, however often
		Goo().transform.position = shy.transform.position;
		// Repeated StaySmall and entry pairs with the goo still inside must not throw.
		for (int i = 0; i < 4; i++) { shy.StaySmall(); shy.EnteredTrigger(Goo().transform); }
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpikePlantKillsAFastGooAttacksAndItsRelaxSoundFadesAway()
	{
		Level();
		SpikePlant_Animated sp = Object.FindObjectOfType<SpikePlant_Animated>();
		GameObject slow = Goo(1), fast = Goo(0);
		Animation a = sp.GetComponentInChildren<Animation>();
		// A goo with no speed only sets off the anticipation clip and survives.
		Into(slow, sp, 5);
		Assert.Contains(slow, sys.swarm.gooObjects);
		Assert.True(a.IsPlaying("anticipation"));
		slow.transform.position = Vector3.zero;
		// The slow goo is moved away first. The fast one enters at speed 2, and Unity's null
		// comparison shows that it was destroyed.
		Into(fast, sp, 5, 2);
		Assert.True(fast == null);
		Assert.DoesNotContain(fast, sys.swarm.gooObjects);
		Assert.True(a.IsPlaying("attack"));
		Assert.NotNull(GameObject.Find("Sound/soundAtPos"));
		Engine.Run(70);
		Assert.True(a.IsPlaying("reset"));
		Engine.Run(1200);	// the relax sound fades by the player's distance, then removes itself
		Assert.Null(GameObject.Find("Sound/soundAtPos"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpikesKillKillTaggedObjectsOnlyWhileDeadly()
	{
		Component[] spikes = new Component[2];
		IngameObjects[] victims = new IngameObjects[4];
		Level(() =>
		{
			spikes[0] = Obj("Spike", 12, 3).AddComponent<SpikeOfPlant>();
			spikes[1] = Obj("SpikeA", 16, 3).AddComponent<SpikeOfPlant_Animated>();
			foreach (Component c in spikes)
			{
				c.gameObject.AddComponent<Rigidbody>().useGravity = false;
				Col<BoxCollider>(c.gameObject, false);
				Obj("Tip", 0, 0, c.transform);
			}
			for (int i = 0; i < 4; i++)
			{
				victims[i] = Eatable(CT.Grass, 20 + 2 * i, 1);
				victims[i].tag = "KillTag";
				victims[i].collider.isTrigger = false;
			}
		});
		for (int i = 0; i < 4; i++)
		{
			// Spikes alternate with i % 2. Victims 0 and 1 meet them while not deadly, 2 and 3
			// after SetDeadly(true).
			spikes[i % 2].SendMessage("SetDeadly", i > 1);
			Into(victims[i].gameObject, spikes[i % 2]);
		}
		// The two KillTag objects hit while harmless survive, and the two hit while deadly are
		// destroyed.
		Assert.True(victims[0] && victims[1] && !victims[2] && !victims[3]);
		Assert.Empty(Engine.Exceptions);
	}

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
	public void GasKillsTheGooOnceItIsThickAndComesAndGoesUnlessItStays()
	{
		GasOfPlants gas = null, stays = null;
		Level(() => { gas = Gas(12, false); stays = Gas(20, true); });
		GameObject goo = Goo();
		// One frame in, the gas is not yet thick enough. Fifteen more and the goo is gone.
		Into(goo, gas, 1);
		Assert.Contains(goo, sys.swarm.gooObjects);
		Engine.Run(15);
		Assert.DoesNotContain(goo, sys.swarm.gooObjects);
		string deadly = "";
		// Samples both colliders at 1.0, 2.2 and 3.4 s, the cycling gas first in each pair.
		foreach (float t in new[] { 1.0f, 2.2f, 3.4f })
		{
			while (Time.time < t) Engine.Step(1f / 60);
			deadly += (gas.collider.enabled ? "1" : "0") + (stays.collider.enabled ? "1" : "0");
		}
		// The cycling gas is on, off and on again, while the staying gas is on throughout and
		// rests at alpha 1, its fadeTo.
		Assert.Equal("110111", deadly);
		Assert.Equal(1, stays.matToFade.color.a);
		Engine.Build(() => Body(20, typeof(DefenceGooControls)));	// a defence goo does not die of it
		Engine.Run(3);
		Assert.Empty(Engine.Exceptions);
	}

	// a seed pad with two pads and the two grasses that they burst out
	static SeedPadParent SeedPad(float x)
	{
		GameObject root = Obj("SeedPad", x);
		Anim(root, "pop");
		SeedPadParent spp = root.AddComponent<SeedPadParent>();
		spp.childGotActiveAnimationSpeed = 1;
		spp.explosionSpeed = spp.preExplosionSpeed = 20;
		spp.childs = new SeedPadChild[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject pad = Obj("Pad", i * 4, 0, root.transform);
			Col<SphereCollider>(pad);
			spp.childs[i] = pad.AddComponent<SeedPadChild>();
			spp.childs[i].line = pad.AddComponent<LineRenderer>();
			spp.childs[i].animations = new[] { Anim(Obj("PadAnim", 0, 0, pad.transform), "grow") };
			// Each pad owns grass needing 9 goos, with SplitHirach, a burst point 5 up and an end
			// point 3 up at the pad's x.
			IngameObjects igo = Eatable(CT.Grass, i * 4, 9, root.transform);
			igo.gameObject.AddComponent<SplitHirach>();
			igo.explosionTr = Obj("Burst", i, 5, root.transform).transform;
			igo.endPointTr = Obj("End", i * 4, 3, root.transform).transform;
		}
		return spp;
	}

	[Fact]
	public void BothPadsTouchedBurstTheGrassOut()
	{
		SeedPadParent spp = null;
		Level(() => spp = SeedPad(12));
		IngameObjects[] grass = spp.GetComponentsInChildren<IngameObjects>(true);
		// Touching only the first pad leaves its grass hidden.
		Into(Goo(), spp.childs[0], 120);
		Assert.False(grass[0].gameObject.activeSelf);
		Into(Goo(), spp.childs[1], 180);
		// With both pads touched, the grasses burst out, land on their end points with colliders
		// on, and count as two eaten.
		foreach (IngameObjects igo in grass)
		{
			Assert.True(igo.gameObject.activeInHierarchy && igo.collider.enabled);
			Assert.Equal(igo.endPointTr.position, igo.transform.position);
		}
		Assert.Equal(2, sys.grassManagerScript.eatenCounter);
		// ResetMe hides the grass again.
		spp.ResetMe();
		Engine.Run(5);
		Assert.False(grass[0].gameObject.activeSelf);
	}

	[Fact]
	public void SeedTriggerRestartsItsAnimationAndTheCheckpointTakesItBack()
	{
		TriggerForSeedAnimation tfs = null;
		Level(() =>
		{
			Obj("LevelManager", 0).AddComponent<WithinLevelManager>();
			tfs = Obj("SeedTrigger", 12).AddComponent<TriggerForSeedAnimation>();
			Col<BoxCollider>(tfs.gameObject);
			tfs.seedAnimationNr = 2;
			tfs.animationNames = new[] { "open" };
			tfs.animationScripts = new[] { Anim(Obj("SeedAnim", 12, 3), "open") };
			tfs.animationScripts[0].gameObject.AddComponent<LoadLevelSeed>();
		});
		AnimationOffset ao = tfs.animationScripts[0];
		// After the goo enters, the clip runs past 0.4. A GooGel child then restarts it near zero.
		Into(Goo(), tfs, 30);
		Assert.True(ao.animationDetails.time > 0.4f);
		Gel(Goo());
		Engine.Run(2);
		Assert.True(ao.animationDetails.time < 0.1f);
		// Taking it back by checkpoint records a removal built from the animated object's name and
		// seedAnimationNr, and disables both the script and its Animation.
		tfs.ResetAnimationByCheckpoint(true, true);
		Assert.Equal("Del:SeedAnim/2", WithinLevelManager.instance.RemovedAnimations[0]);
		Assert.False(ao.enabled || ao.animation.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PlatformBreaksOnceAfterTheGooStepsOnIt()
	{
		Level();
		GameObject platform = GameObject.Find("FallingPlatform");
		// The goo steps on and off twice, and no piece exists yet.
		for (int i = 0; i < 2; i++)
		{
			Goo().transform.position = platform.transform.position + Vector3.up * 0.7f;
			Engine.Run(5);
			Goo().transform.position = Vector3.up * 3;
			Engine.Run(5);
		}
		Assert.Equal(0, Count<RockBehaviour>());
		HashSet<AudioSource> warnings = new HashSet<AudioSource>();
		// Collects the one-shot audio sources over 45 frames. The set makes a source seen on many
		// frames count once.
		for (int i = 0; i < 45; i++)
		{
			Engine.Step(1f / 60);
			foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>()) if (a.name == "One shot audio") warnings.Add(a);
		}
		Assert.Single(warnings);	// it warns once
		Engine.Run(45);
		// Forty-five frames later a single piece remains, with mass 5 and the platform's collider
		// mesh.
		RockBehaviour[] pieces = Object.FindObjectsOfType<RockBehaviour>();
		Assert.Single(pieces);
		Assert.Equal(5, pieces[0].rigidbody.mass);
		Assert.Same(platform.GetComponent<MeshCollider>().sharedMesh, pieces[0].GetComponent<MeshFilter>().sharedMesh);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FallingObjectsDropTheirPartsAndSwitchOnTheirTwin()
	{
		TriggerObjFallWithParent fall = null;
		TriggerObjFall twinA = null, twinB = null;
		TriggerPlattformBreak brk = null;
		Level(() =>
		{
			fall = Obj("FallTrigger", 12).AddComponent<TriggerObjFallWithParent>();
			Col<BoxCollider>(fall.gameObject).size = Vector3.one * 3;
			fall.objectsToFall = Obj("Bridge", 12, 2).transform;
			for (int i = 0; i < 4; i++) Obj("Plank", i, 0, fall.objectsToFall);
			fall.visualizeWillBreakDown = fall.visualizeDuringBreakingDown = new ParticleSystem[0];
			fall.camShake = fall.gameObject.AddComponent<CamShakeTrigger>();
			// Both the mass and the seconds to break are set to 3.
			fall.rigidbodyMass = fall.secondsUntilItBreak = 3;
			twinA = Obj("TwinA", 20).AddComponent<TriggerObjFall>();
			twinB = Obj("TwinB", 24).AddComponent<TriggerObjFall>();
			Col<BoxCollider>(twinA.gameObject);
			twinA.objBecomeActiveWithinThisCollider = Col<BoxCollider>(twinB.gameObject);
			brk = Obj("BreakTrigger", 28).AddComponent<TriggerPlattformBreak>();
			Col<BoxCollider>(brk.gameObject);
			brk.plattformToBreak = brk.transform;
			brk.visualizeWillBreakDown = Engine.Prefab("Warning").AddComponent<ParticleSystem>();
			brk.secondsUntilItBreak = 100;
		});
		Into(Goo(), fall);
		// On entry the group is unparented and gets a rigidbody of mass 3, and its planks get
		// rigidbodies too.
		Assert.Null(fall.objectsToFall.parent);
		Assert.Equal(3, fall.objectsToFall.rigidbody.mass);
		Transform plank = fall.objectsToFall.GetChild(0);
		Assert.NotNull(plank.rigidbody);
		Goo().transform.position = Vector3.zero;
		Engine.Run(2);
		Into(Goo(), fall);	// a second entry starts nothing again
		Engine.Run(200);
		Assert.Equal(0, fall.objectsToFall.childCount);	// every plank falls
		Assert.Single(plank.GetComponents<Rigidbody>());

		// the twin is switched on only while the level runs
		Into(Goo(), twinA);
		Assert.False(twinB.enabled);
		// The state is set to ingame directly. A fresh entry then enables twinB.
		sys.State = SystemInit.LevelState.ingame;
		Goo().transform.position = Vector3.zero;
		Engine.Run(2);
		Into(Goo(), twinA);
		Assert.True(twinB.enabled);

		// the platform warns once, however often the main goo enters
		for (int i = 0; i < 2; i++)
		{
			Into(Goo(), brk);
			Goo().transform.position = Vector3.zero;
			Engine.Run(2);
		}
		// One warning object in total, a ScaleObjectBySpecificWayAtField.
		Assert.Equal(1, Count<ScaleObjectBySpecificWayAtField>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GelStartsTheRockFallUntilTheGooIsBackNear()
	{
		TriggerSpawnRocks trigger = null;
		Level(() =>
		{
			GameObject rock = Engine.Prefab("Rock");
			rock.AddComponent<BoxCollider>();
			rock.AddComponent<Rigidbody>();
			rock.AddComponent<RockBehaviour>();
			SpawnRocks spawner = Obj("RockSpawner", 12).AddComponent<SpawnRocks>();
			spawner.gameObject.AddComponent<CamShakeTrigger>();
			spawner.collisionBoxToSpawn = Col<BoxCollider>(Obj("SpawnBox", 12, 6));
			spawner.collisionBoxToSpawn.enabled = false;
			spawner.objectsToSpawn = new[] { rock };
			spawner.duration = spawner.pause = 1;
			spawner.quantityPerSecond = 2;
			spawner.spawnEveryThisSeconds = 0.5f;
			trigger = Obj("RockTrigger", 9).AddComponent<TriggerSpawnRocks>();
			Col<BoxCollider>(trigger.gameObject);
			trigger.spawnRocksObj = spawner;
			trigger.checkDistanceTimer = 1.2f;
			trigger.distanceToStopSpawning = 3;
		});
		// The goo in the trigger without gel spawns no rocks in 60 frames.
		Into(Goo(), trigger, 60);
		Assert.Equal(0, Count<RockBehaviour>());
		// With the gel added, spawning starts. Once the goo is moved away and 150 frames pass,
		// there are 4 rocks.
		Gel(Goo());
		Engine.Run(30);
		Goo().transform.position = Vector3.up;
		Engine.Run(150);
		Assert.Equal(4, Count<RockBehaviour>());
		// Back in the trigger, within distanceToStopSpawning of 3, the rock count stops growing
		// over 180 frames.
		Into(Goo(), trigger, 5);
		int rocks = Count<RockBehaviour>();
		Engine.Run(180);
		Assert.Equal(rocks, Count<RockBehaviour>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARockMayMeetATriggerFirstAndBreaksIntoItsPieces()
	{
		RockBehaviour rock = null;
		Engine.Build(() =>
		{
			// A trigger lies in the rock's path at x = 3. The rock moves along x at 10 with a
			// child piece attached.
			Col<BoxCollider>(Obj("Trigger", 3, 3));
			GameObject go = Obj("Rock", 0, 3);
			Col<BoxCollider>(go, false);
			go.AddComponent<Rigidbody>().useGravity = false;
			go.rigidbody.velocity = Vector3.right * 10;
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			rock = go.AddComponent<RockBehaviour>();
			rock.particlePrefab1 = Engine.Prefab("Dust");
			rock.particlePrefab2 = Engine.Prefab("Burst");
			Obj("Piece", 0, 0, go.transform).AddComponent<RockBehaviour>();
		});
		Engine.Run(30);
		// Breaking after passing the trigger unparents the piece and spawns its dust.
		rock.BreakToPieces();
		Assert.NotNull(GameObject.Find("Dust(Clone)"));	// a piece's dust
		Assert.Null(GameObject.Find("Piece").transform.parent);
		Assert.Empty(Engine.Exceptions);
	}

	static GameObject Body(float x, params Type[] scripts)
	{
		GameObject go = Obj("Body", x, 0);
		go.AddComponent<SphereCollider>();
		go.AddComponent<Rigidbody>().useGravity = false;
		foreach (Type t in scripts) go.AddComponent(t);
		return go;
	}

	// the camera's largest move from where it stood over the frames
	static float Shake(Transform cam, int frames)
	{
		// Distances are measured from the position at the start of the call, one 1/60 s frame at a
		// time.
		Vector3 at = cam.position;
		float max = 0;
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(1f / 60);
			max = Mathf.Max(max, Vector3.Distance(at, cam.position));
		}
		return max;
	}

	[Fact]
	public void GooInTheTriggerShakesTheCameraWhichSettlesBack()
	{
		Transform cam = null;
		CamShakeTrigger shake = null;
		Engine.Build(() =>
		{
			cam = Obj("Main Camera", 0, 5).transform;
			cam.tag = "MainCamera";
			cam.gameObject.AddComponent<Camera>();
			cam.gameObject.AddComponent<FadingLerpCam>();
			shake = Obj("Shake", 0).AddComponent<CamShakeTrigger>();
			Col<BoxCollider>(shake.gameObject);
			shake.isTriggerItself = true;
		});
		Engine.Run(2);
		// A body entering the self-triggering area moves the camera more than 1 unit within 60
		// frames.
		Engine.Build(() => Body(0));
		Assert.True(Shake(cam, 60) > 1);

		shake.ScriptCall(CamShakeTrigger.ShakeTypeEnum.once, shake.transform);
		float once = Shake(cam, 60);
		FadingLerpCam flc = cam.GetComponent<FadingLerpCam>();
		flc.ShakeOnce(false, Vector3.up);
		flc.multiplier = 0;
		flc.ShakeOnce(false, Vector3.up);	// refused while one runs, its multiplier with it
		// Lets the running shake end before the next one starts.
		Shake(cam, 60);
		shake.ScriptCall(CamShakeTrigger.ShakeTypeEnum.once, shake.transform);
		// Matches the first once shake to three decimals.
		Assert.Equal(once, Shake(cam, 60), 3);
		shake.ScriptCall(CamShakeTrigger.ShakeTypeEnum.mult_low, shake.transform);
		// mult_low moves the camera, but at most half as far as once.
		Assert.InRange(Shake(cam, 60), 0.01f, once * 0.5f);
		shake.ScriptCall(CamShakeTrigger.ShakeTypeEnum.repeating, shake.transform);
		Shake(cam, 60);
		// repeating is still shaking after 60 frames, moving more than 1 unit in the next 30.
		Assert.True(Shake(cam, 30) > 1);
		shake.doCameraShake = false;
		Shake(cam, 90);
		// With doCameraShake off and 90 frames passed, the camera stays within 0.01.
		Assert.True(Shake(cam, 60) < 0.01f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnimationTriggersPlayForTheirGoos()
	{
		Animation[] anims = new Animation[3];
		Type[] triggers = { typeof(NPCGooAnimationTrigger), typeof(GooEating_AnimationTrigger), typeof(BreakingPlatformPlant_AnimationTrigger) };
		Engine.Build(() =>
		{
			for (int i = 0; i < 3; i++)
			{
				GameObject t = Obj("Trigger", i * 10);
				Col<BoxCollider>(t);
				anims[i] = Anim(Obj("Animated", 0, 3, t.transform), "wake").animation;
				// Reflection sets the field named ani on each trigger type.
				triggers[i].GetField("ani").SetValue(t.AddComponent(triggers[i]), anims[i]);
			}
		});
		Engine.Run(1);
		// Stopped after one frame, so only bodies added later can start the clips.
		foreach (Animation a in anims) a.Stop();
		Engine.Build(() => { Body(0, typeof(DefenceGooControls)); Body(10, typeof(DefenceGooControls)); Body(20); });
		Engine.Run(2);
		// Defence-goo bodies at triggers 0 and 1 and a plain body at trigger 2: only the eating
		// trigger plays.
		Assert.False(anims[0].isPlaying || anims[2].isPlaying);
		Assert.True(anims[1].isPlaying);
		Engine.Build(() => Body(0, typeof(GooControls)));
		Engine.Run(2);
		// A GooControls body starts the NPC trigger's clip.
		Assert.True(anims[0].isPlaying);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EatenGrassLeavesDebrisWhichItsStartOverRemoves()
	{
		Level();
		IngameObjects grass = GameObject.Find("Grass").GetComponent<IngameObjects>();
		EatenDebris debris = grass.GetComponentInChildren<EatenDebris>();
		// The goo enters the grass moving at 4.
		Into(Goo(), grass, 30, 4);
		Assert.False(debris.debrisReady);	// the pieces come after the debris' delay
		Engine.Run(60);
		Assert.True(debris.debrisReady);
		// combinedDebris is private, so reflection reads it. It holds ten pieces.
		GameObject pieces = (GameObject)typeof(EatenDebris).GetField("combinedDebris", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(debris);
		Assert.Equal(10, pieces.transform.childCount);
		Engine.Run(120);
		grass.StartAllOver();
		Engine.Run(1);
		// Start-over destroys both the debris component and its combined pieces.
		Assert.True(debris == null && pieces == null);
		Assert.Empty(Engine.Exceptions);
	}
}
