/*
 * Drives the effect and decoration components through the test engine. Each test builds a small
 * scene inside Engine.Build, advances frames with Engine.Run, then asserts on animation states,
 * transforms, materials, particles or the GUI. The helpers Cam and Offset create a main camera and
 * an Animation with named two-second clips plus an AnimationOffset, which the animation tests
 * start from. The order of moves and frame counts inside each test is what brings a component to
 * the state it then asserts.
 */
using UnityEngine;
using Xunit;

public class EffectsTests : EngineTest
{
	/// <summary>
	/// Tagging the object MainCamera lets Camera.main find it. Placed at z = -10 with no rotation,
	/// it looks along +z, so an object at the origin is in view and one at z = -50 is behind it.
	/// </summary>
	static GameObject Cam(Vector3 pos, Quaternion rot)
	{
		GameObject cam = new GameObject("Cam", typeof(Camera)) { tag = "MainCamera" };
		cam.transform.rotation = rot; cam.transform.position = pos;
		return cam;
	}

	/// <summary>
	/// Registers one two-second, 30 fps clip per name under that same name and makes the first name
	/// the default clip, so clips must not be empty. The AnimationOffset is added last, after the
	/// Animation it works on already exists.
	/// </summary>
	static AnimationOffset Offset(GameObject go, params string[] clips)
	{
		Animation an = go.AddComponent<Animation>();
		foreach (string n in clips) an.AddClip(new AnimationClip { name = n, length = 2f, frameRate = 30f }, n);
		an.clip = an.GetClip(clips[0]);
		return go.AddComponent<AnimationOffset>();
	}

	/// <summary>
	/// Checks that the offset script starts the default clip at its fixed offset and speed and
	/// keeps it playing off screen while stopOnBecomeInvisible is false. Once the flag is set, the
	/// clip stops only after the object stays out of view long enough, and it restarts on coming
	/// back.
	/// </summary>
	[Fact]
	public void OffsetClipPlaysAtSpeedAndStopsOffScreen()
	{
		GameObject plant = null;
		Engine.Build(() => {
			Cam(new Vector3(0, 0, -10), Quaternion.identity);
			plant = GameObject.CreatePrimitive(PrimitiveType.Cube);
			AnimationOffset ao = Offset(plant, "Idle", "Sway");
			ao.notRandomOffset = 0.3f; ao.notRandomSpeed = 2f; ao.playOnBecomeVisible = true;
		});
		Engine.Run(30);
		Animation an = plant.animation;
		// The expected 1.3 is the 0.3 offset plus the time the clip advanced at speed 2 over the
		// 30 frames, compared to two decimals.
		Assert.Equal(1.3f, an["Idle"].time, 2);
		// At z = -50 the cube is behind the camera, so it leaves the view while stopping is still
		// switched off.
		plant.transform.position = -50 * Vector3.forward;
		Engine.Run(120);
		Assert.True(an.isPlaying);
		// Stops off screen only when asked, and not when back on screen before the delay ends.
		plant.GetComponent<AnimationOffset>().stopOnBecomeInvisible = true;
		plant.transform.position = Vector3.zero;
		// A short visible stay first, so the next move off screen counts as a fresh
		// becoming-invisible.
		Engine.Run(2);
		plant.transform.position = -50 * Vector3.forward;
		// Thirty frames out of view and then back is too short to stop the clip, as the following
		// assert shows.
		Engine.Run(30);
		plant.transform.position = Vector3.zero;
		Engine.Run(100);
		Assert.True(an.isPlaying);
		plant.transform.position = -50 * Vector3.forward;
		// This time it stays out of view for 120 frames, long enough for the stop to happen.
		Engine.Run(120);
		Assert.False(an.isPlaying);
		plant.transform.position = Vector3.zero;
		Engine.Run(2);
		// On becoming visible again both clips are playing, not only the default one.
		Assert.True(an.IsPlaying("Idle") && an.IsPlaying("Sway"));
		// The test expects Sway to run backwards from near its end: speed below zero and time
		// above 1.8 of its 2 seconds.
		plant.GetComponent<AnimationOffset>().ScriptPlayingReverse();
		Assert.True(an["Sway"].speed < 0 && an["Sway"].time > 1.8f);
	}

	/// <summary>
	/// Parent and child both carry the name Bush, and only the child has an Animation. The parent's
	/// ResetAnimationStack is expected to act on that child's Idle state, leaving it enabled at
	/// full weight and time zero.
	/// </summary>
	[Fact]
	public void ResetStackUsesAnimationOfNamesakeChild()
	{
		AnimationOffset top = null, own = null;
		Engine.Build(() => {
			GameObject bush = new GameObject("Bush"), child = new GameObject("Bush");
			child.transform.parent = bush.transform;
			own = Offset(child, "Idle");
			top = bush.AddComponent<AnimationOffset>();
		});
		// Frames run before the reset so that both components have started by the time it is
		// called.
		Engine.Run(10);
		top.ResetAnimationStack();
		AnimationState idle = own.animation["Idle"];
		Assert.True(idle.enabled && idle.weight == 1f && idle.time == 0f);
	}

	/// <summary>
	/// A GooGel-tagged sphere that moves into a trigger cube should make TriggerForSeedAnimation
	/// restart the linked grow clip from near zero, with ClampForever wrap.
	/// </summary>
	[Fact]
	public void SeedTriggerInitRestartsFirstClipClamped()
	{
		AnimationOffset ao = null;
		GameObject goo = null;
		Engine.Build(() => {
			ao = Offset(new GameObject("Tree"), "grow");
			GameObject trig = GameObject.CreatePrimitive(PrimitiveType.Cube);
			trig.collider.isTrigger = true;
			TriggerForSeedAnimation t = trig.AddComponent<TriggerForSeedAnimation>();
			t.animationNames = new[] { "grow" }; t.animationScripts = new[] { ao };
			goo = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			goo.tag = "GooGel";
			// A Rigidbody without gravity lets the sphere raise trigger events while staying where
			// the test puts it.
			goo.AddComponent<Rigidbody>().useGravity = false;
			// Five units to the side, the sphere is clear of the unit cube at the origin, so the
			// trigger is entered only when the sphere is moved onto it.
			goo.transform.position = Vector3.right * 5;
		});
		// Sixty frames let the clip advance first, so a time under 0.1 afterwards shows that it
		// was restarted.
		Engine.Run(60);
		goo.transform.position = Vector3.zero;
		Engine.Run(2);
		Assert.Equal(WrapMode.ClampForever, ao.animationDetails.wrapMode);
		Assert.True(ao.animationDetails.time < 0.1f);
	}

	/// <summary>
	/// The same XML feeds the shared idle paths of AnimatedGooIdles and the goo's own path. Each f
	/// element gives a localPosition and may give a localAngle.
	/// </summary>
	[Fact]
	public void GooReadsPathsAndStartsAfterDelay()
	{
		const string xml = "<a><f localPosition=\"1 2 3\" localAngle=\"0,90,0\"/><f localPosition=\"4 5 6\"/></a>";
		AnimatedGoo goo = null;
		Engine.Build(() => {
			GameObject parent = new GameObject("Goos");
			parent.AddComponent<AnimatedGooIdles>().idleAnimationTextFile = new TextAsset(xml);
			goo = new GameObject("Goo").AddComponent<AnimatedGoo>();
			goo.transform.parent = parent.transform;
			goo.animationTextFile = new TextAsset(xml);
			goo.delay = 0.5f;
		});
		Engine.Run(1);
		// The second f element of the first path gives (4, 5, 6). It is read from the static table
		// after one frame, so the parsing happened at start.
		Assert.Equal(new Vector3(4, 5, 6), AnimatedGooIdles.staticPositions[0].positions[1]);
		// An angle written with commas still parses to (0, 90, 0).
		Assert.Equal(new Vector3(0, 90, 0), AnimatedGooIdles.staticRotations[0].rotations[0]);
		goo.Play();
		// With delay 0.5 the goo's speed is still 0 after 20 frames and is 4 after 40, so movement
		// begins only after the delay.
		Engine.Run(20);
		Assert.Equal(0, goo.speed);
		Engine.Run(20);
		Assert.Equal(4, goo.speed);

		// a chained clip plays on from there, so the next step is past the last clip and starts nothing
		goo.animationType = new[] { AnimatedGoo.AnimationType.once, AnimatedGoo.AnimationType.onceAndNext };
		// The first call runs the chained onceAndNext clip. Speed is then cleared by hand, so the
		// final assert sees only what the second call sets.
		goo.PlayNextAnimation(false);
		Engine.Run(40);
		goo.speed = 0;
		goo.PlayNextAnimation(false);
		Engine.Run(40);
		Assert.Equal(0, goo.speed);
	}

	/// <summary>
	/// A material of its own scrolls its main texture. The quad using the shared material, with
	/// only xSpeed set, keeps a zero y offset.
	/// </summary>
	[Fact]
	public void TextureScrollsAndCutoffAnimates()
	{
		GameObject own = null, shared = null;
		Engine.Build(() => {
			own = GameObject.CreatePrimitive(PrimitiveType.Quad);
			AnimatedTexture a = own.AddComponent<AnimatedTexture>();
			a.xSpeed = 1; a.ySpeed = 2; a.useOwnMaterial = true;
			shared = GameObject.CreatePrimitive(PrimitiveType.Quad);
			shared.AddComponent<AnimatedTexture>().xSpeed = 1;
		});
		Engine.Run(30);
		Material m = own.renderer.material;
		// The y offset follows -ySpeed × time, here -2 × Time.time, to three decimals.
		Assert.Equal(-2f * Time.time, m.mainTextureOffset.y, 3);
		Assert.Equal(0f, shared.renderer.sharedMaterial.mainTextureOffset.y);

		// The cutoff coroutine runs on the renderer's own material. With these arguments the test
		// expects _Cutoff near 0.5 after 15 frames and exactly 1 after 35.
		own.GetComponent<AnimatedTexture>().StartCoroutine(AnimateMaterial.AnimateCutoffMultipleVals(m, 0, false, 1, 0.5f));
		Engine.Run(15);
		Assert.InRange(m.GetFloat("_Cutoff"), 0.4f, 0.6f);
		Engine.Run(20);
		Assert.Equal(1f, m.GetFloat("_Cutoff"), 3);
	}

	/// <summary>
	/// Three cubes go to CombineTheseAtRuntimeDelayed. The two that share the default material are
	/// merged and switched off. The cube with its own Diffuse material, whose queue comes from its
	/// SetRenderQueueChildren parent, stays as it was.
	/// </summary>
	[Fact]
	public void CombinesSameMaterialRenderersAndSetsQueues()
	{
		GameObject a = null, b = null, odd = null, root = null;
		Engine.Build(() => {
			a = GameObject.CreatePrimitive(PrimitiveType.Cube);
			b = GameObject.CreatePrimitive(PrimitiveType.Cube);
			odd = GameObject.CreatePrimitive(PrimitiveType.Cube);
			b.transform.position = Vector3.right * 3;
			odd.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
			odd.transform.parent = new GameObject("Q").AddComponent<SetRenderQueueChildren>().transform;
			odd.GetComponentInParent<SetRenderQueueChildren>().m_queue = 3100;
			root = new GameObject("Combined");
			root.transform.position = Vector3.right * 10;
			CombineTheseAtRuntimeDelayed c = root.AddComponent<CombineTheseAtRuntimeDelayed>();
			c.combineThese = new[] { (MeshRenderer)a.renderer, (MeshRenderer)b.renderer, (MeshRenderer)odd.renderer };
			c.delay = 0.2f;
		});
		// The queue is already 3100 right after the build, before any frame runs, and it is set
		// only on the child's material.
		Assert.Equal(3100, odd.renderer.sharedMaterial.renderQueue);
		Assert.NotEqual(3100, a.renderer.sharedMaterial.renderQueue);
		Engine.Run(60);
		Mesh m = root.GetComponent<MeshFilter>().mesh;
		// 48 vertices are two cube meshes of 24 each, so the odd cube is left out of the merged
		// mesh.
		Assert.Equal(48, m.vertexCount);
		// Cube b reaches x = 3.5 and the root stands at x = 10, so the mesh's maximum x is 3.5 -
		// 10 = -6.5.
		Assert.Equal(-6.5f, m.bounds.max.x, 3); // in the combining object's own space
		// b.renderer testing false shows that the renderer was removed, not only disabled.
		Assert.False(a.activeSelf || b.activeSelf || b.renderer);
		Assert.True(odd.activeSelf && odd.renderer);
	}

	/// <summary>
	/// RandomizeGrass leaves the transform alone until executeNow is set. It then randomizes once
	/// within the ranges (scale between 0.5 and 1.5, x within ±1) and clears the flag.
	/// </summary>
	[Fact]
	public void GrassRandomizesOnceWhenAsked()
	{
		RandomizeGrass g = null;
		Engine.Build(() => {
			g = new GameObject("Grass").AddComponent<RandomizeGrass>();
			g.affectScaleRange = 0.5f; g.affectXPositionRange = 1; g.affectYPositionRange = 5;
		});
		Engine.Run(1);
		Assert.Equal(Vector3.one, g.transform.localScale);
		g.executeNow = true;
		Engine.Run(2);
		Vector3 p = g.transform.position, s = g.transform.localScale;
		Assert.True(!g.executeNow && s.x != 1f && s.x >= 0.5f && s.x <= 1.5f && p.y == 0f && Mathf.Abs(p.x) <= 1f);
	}

	/// <summary>
	/// Builds a holder that goes once it has no children, a looped effect stopped after its
	/// duration, a light that fades after a delay, and a one-shot system that only deactivates. All
	/// of them are checked at fixed frames.
	/// </summary>
	[Fact]
	public void EffectsStopFadeAndDestroy()
	{
		GameObject parent = null, fx = null, light = null, once = null;
		Engine.Build(() => {
			parent = new GameObject("Holder", typeof(CFX_AutodestructWhenNoChildren));
			fx = new GameObject("Fx", typeof(CFX3_AutoStopLoopedEffect), typeof(CFX_AutoDestructShuriken));
			fx.transform.parent = parent.transform;
			// A one-second particle lifetime leaves particles alive just after emission stops,
			// which the later particleCount check needs.
			fx.particleSystem.startLifetime = 1f;
			fx.GetComponent<CFX3_AutoStopLoopedEffect>().effectDuration = 1f;
			light = new GameObject("Flash", typeof(CFX_LightIntensityFade));
			CFX_LightIntensityFade f = light.GetComponent<CFX_LightIntensityFade>();
			f.delay = 0.5f; f.duration = 1f; f.autodestruct = true;
			once = new GameObject("Once", typeof(CFX_ShurikenThreadFix), typeof(CFX_AutoDestructShuriken));
			once.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
			once.particleSystem.playOnAwake = false; once.particleSystem.loop = false; once.particleSystem.duration = once.particleSystem.startLifetime = 0.5f;
		});
		Engine.Run(15);
		// Still inside the light's 0.5 s delay, so the light is off.
		Assert.False(light.light.enabled);
		Assert.True(once.particleSystem.isPlaying);
		Engine.Run(45);
		Assert.True(light.light.enabled);
		// Partway through the one-second fade, the intensity is near half.
		Assert.InRange(light.light.intensity, 0.4f, 0.6f);
		Engine.Run(5);
		Assert.True(!fx.particleSystem.isPlaying && fx.particleSystem.particleCount > 0);
		Engine.Run(120);
		// Destroyed objects compare as false in Unity, so the effect, its holder and the light
		// must all be destroyed by now.
		Assert.False(fx || parent || light);
		// OnlyDeactivate keeps the object alive but inactive.
		Assert.True(once != null && !once.activeSelf);
	}

	/// <summary>
	/// The demo hides its effect children, the GUI buttons browse them and toggle camera rotation
	/// and slow motion, and a click on the ground spawns the current effect. Random spawns add
	/// more, and Clear removes every spawned one.
	/// </summary>
	[Fact]
	public void DemoBrowsesSpawnsAndClears()
	{
		GameObject cam = null, fire = null;
		Engine.Build(() => {
			cam = Cam(new Vector3(0, 10, 0), Quaternion.Euler(90, 0, 0));
			CFX_Demo_RotateCamera r = cam.AddComponent<CFX_Demo_RotateCamera>();
			r.speed = 90; r.rotationCenter = new GameObject("Center").transform;
			GameObject ground = GameObject.CreatePrimitive(PrimitiveType.Cube);
			ground.transform.localScale = new Vector3(20, 1, 20);
			ground.transform.position = new Vector3(0, -0.5f, 0);
			CFX3_Demo d = new GameObject("Demo").AddComponent<CFX3_Demo>();
			d.groundCollider = ground.collider; d.groundRenderer = ground.renderer; d.range = 5;
			fire = new GameObject("Fire", typeof(ParticleSystem));
			fire.transform.parent = d.transform;
			new GameObject("Smoke", typeof(CFX3_Demo_Translate)).transform.parent = d.transform;
			d.transform.Find("Smoke").GetComponent<CFX3_Demo_Translate>().speed = 6;
		});
		Engine.Run(1);
		// Effect children start inactive and serve only as templates.
		Assert.False(fire.activeSelf);
		GUI.Click(">"); Engine.Run(1);
		GUI.Click(">"); Engine.Run(1);
		// After >, > and <, Smoke is the current effect, since a Smoke clone is what the click
		// spawns.
		GUI.Click("<"); GUI.Click("Rotate camera"); GUI.Click("Slow motion"); Engine.Run(1);
		// The camera looks straight down from y = 10, so the screen centre hits the ground at the
		// origin, where the clone appears and then moves along z.
		Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f), true);
		Engine.Run(10);
		Input.SetMouse(Vector3.zero, false);
		Assert.InRange(GameObject.Find("Smoke(Clone)").transform.position.z, 0.1f, 0.5f);
		// Slow motion sets the time scale to 0.33.
		Assert.Equal(0.33f, Time.timeScale);
		Assert.NotEqual(Quaternion.Euler(90, 0, 0), cam.transform.rotation);
		GUI.Click("Random spawns");
		Engine.Run(151);
		// FindObjectsOfType counts only active objects, so the inactive template is not among the
		// three.
		Assert.Equal(3, Object.FindObjectsOfType<CFX3_Demo_Translate>().Length);
		GUI.Click("Clear"); Engine.Run(1);
		Assert.Empty(Object.FindObjectsOfType<CFX3_Demo_Translate>());
		Assert.Empty(Engine.Exceptions);
	}
}
