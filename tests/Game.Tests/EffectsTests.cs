using UnityEngine;
using Xunit;

public class EffectsTests : EngineTest
{
	static Animation Clips(GameObject go, params string[] names)
	{
		Animation an = go.AddComponent<Animation>();
		foreach (string n in names) an.AddClip(new AnimationClip { name = n, length = 2f, frameRate = 30f }, n);
		an.clip = an.GetClip(names[0]);
		return an;
	}

	static GameObject MainCamera(Vector3 pos, Quaternion rot)
	{
		GameObject cam = new GameObject("Cam", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = pos;
		cam.transform.rotation = rot;
		return cam;
	}

	[Fact]
	public void J30_OffsetClipPlaysAtSpeedAndStopsOffScreen()
	{
		GameObject plant = null;
		Engine.Build(() => {
			MainCamera(new Vector3(0, 0, -10), Quaternion.identity);
			plant = GameObject.CreatePrimitive(PrimitiveType.Cube);
			Clips(plant, "Idle", "Sway");
			AnimationOffset ao = plant.AddComponent<AnimationOffset>();
			ao.notRandomOffset = 0.3f; ao.notRandomSpeed = 2f; ao.playOnBecomeVisible = true;
		});
		Engine.Run(30);
		Animation an = plant.animation;
		Assert.Equal(1.3f, an["Idle"].time, 2);
		plant.transform.position = new Vector3(0, 0, -50);
		Engine.Run(120);
		Assert.False(an.isPlaying);
		plant.transform.position = Vector3.zero;
		Engine.Run(2);
		Assert.True(an.IsPlaying("Idle") && an.IsPlaying("Sway"));
		plant.GetComponent<AnimationOffset>().ScriptPlayingReverse();
		Assert.True(an["Sway"].speed < 0 && an["Sway"].time > 1.8f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void J30_SeedTriggerInitHoldsFirstClip()
	{
		AnimationOffset ao = null;
		GameObject goo = null;
		Engine.Build(() => {
			GameObject tree = new GameObject("Tree");
			Clips(tree, "grow");
			ao = tree.AddComponent<AnimationOffset>();
			ao.play = false;
			GameObject trig = GameObject.CreatePrimitive(PrimitiveType.Cube);
			trig.GetComponent<Collider>().isTrigger = true;
			TriggerForSeedAnimation t = trig.AddComponent<TriggerForSeedAnimation>();
			t.animationNames = new[] { "grow" };
			t.animationScripts = new[] { ao };
			goo = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			goo.tag = "GooGel";
			goo.AddComponent<Rigidbody>().useGravity = false;
			goo.transform.position = new Vector3(5, 0, 0);
		});
		Engine.Run(60);
		Assert.Equal(WrapMode.Loop, ao.animationDetails.wrapMode);
		goo.transform.position = Vector3.zero;
		Engine.Run(2);
		Assert.Equal(WrapMode.ClampForever, ao.animationDetails.wrapMode);
		Assert.True(ao.animationDetails.time < 0.1f);
		Engine.Run(150);
		Assert.True(ao.animationDetails.enabled && ao.animationDetails.time > 2f);
	}

	[Fact]
	public void J30_GooReadsPathsAndStartsAfterDelay()
	{
		const string xml = "<anim><f localPosition=\"1 2 3\" localAngle=\"0,90,0\"/><f localPosition=\"4 5 6\"/></anim>";
		AnimatedGoo goo = null;
		AnimatedGooIdles.staticPositions = null;
		Engine.Build(() => {
			GameObject parent = new GameObject("Goos");
			parent.AddComponent<AnimatedGooIdles>().idleAnimationTextFile = new TextAsset(xml);
			GameObject g = new GameObject("Goo");
			g.transform.parent = parent.transform;
			goo = g.AddComponent<AnimatedGoo>();
			goo.animationTextFile = new TextAsset(xml);
			goo.delay = 0.5f;
		});
		Engine.Run(1);
		Vector3[] path = AnimatedGooIdles.staticPositions[0].positions;
		Assert.Equal(new Vector3(4, 5, 6), path[1]);
		Assert.Equal(new Vector3(0, 90, 0), AnimatedGooIdles.staticRotations[0].rotations[0]);
		goo.Play();
		Engine.Run(20);
		Assert.Equal(0, goo.speed);
		Engine.Run(20);
		Assert.Equal(4, goo.speed);
	}

	[Fact]
	public void J31_TextureScrollsAndCutoffAnimates()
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
		Material m = own.GetComponent<Renderer>().material;
		Assert.Equal(-2f * Time.time, m.mainTextureOffset.y, 3);
		Assert.Equal(new Vector2(0.125f, 0.25f), m.mainTextureScale);
		Vector2 off = shared.GetComponent<Renderer>().sharedMaterial.mainTextureOffset;
		Assert.True(off.y == 0f && Mathf.Abs(off.x - Time.time) < 1e-3f);

		own.GetComponent<AnimatedTexture>().StartCoroutine(AnimateMaterial.AnimateCutoffMultipleVals(m, 0, false, 1, 0.5f));
		Engine.Run(15);
		Assert.InRange(m.GetFloat("_Cutoff"), 0.4f, 0.6f);
		Engine.Run(20);
		Assert.Equal(1f, m.GetFloat("_Cutoff"), 3);
		own.GetComponent<AnimatedTexture>().StartCoroutine(AnimateMaterial.AnimateAlphaMultipleVals(m, 0, true, 0.2f, 5));
		Engine.Run(1);
		Assert.Equal(0.2f, m.GetFloat("_Alpha"), 3);
	}

	[Fact]
	public void J32_CombinesSameMaterialRenderersAndSetsQueues()
	{
		GameObject a = null, b = null, odd = null, root = null;
		Engine.Build(() => {
			a = GameObject.CreatePrimitive(PrimitiveType.Cube);
			b = GameObject.CreatePrimitive(PrimitiveType.Cube);
			b.transform.position = new Vector3(3, 0, 0);
			odd = GameObject.CreatePrimitive(PrimitiveType.Cube);
			odd.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			root = new GameObject("Combined");
			CombineTheseAtRuntimeDelayed c = root.AddComponent<CombineTheseAtRuntimeDelayed>();
			c.combineThese = new[] { a.GetComponent<MeshRenderer>(), b.GetComponent<MeshRenderer>(), odd.GetComponent<MeshRenderer>() };
			c.delay = 0.2f;
			odd.transform.parent = new GameObject("Queued", typeof(SetRenderQueueChildren)).transform;
			odd.transform.parent.GetComponent<SetRenderQueueChildren>().m_queue = 3100;
		});
		Assert.Equal(3100, odd.GetComponent<Renderer>().sharedMaterial.renderQueue);
		Assert.NotEqual(3100, a.GetComponent<Renderer>().sharedMaterial.renderQueue);
		Engine.Run(60);
		Mesh m = root.GetComponent<MeshFilter>().mesh;
		Assert.Equal(48, m.vertexCount);
		Assert.Equal(3.5f, m.bounds.max.x, 3);
		Assert.False(a.activeSelf || b.activeSelf);
		Assert.Null(b.GetComponent<MeshRenderer>());
		Assert.True(odd.activeSelf && odd.GetComponent<MeshRenderer>() != null);
	}

	[Fact]
	public void J32_DotPlaneFollowsOnlyWhileVisible()
	{
		IngameNeededDotPlane plane = null;
		GameObject target = null;
		Engine.Build(() => {
			MainCamera(new Vector3(0, 0, -10), Quaternion.identity);
			target = new GameObject("Bush");
			GameObject p = new GameObject("Dots");
			for (int i = 0; i < 3; i++) GameObject.CreatePrimitive(PrimitiveType.Quad).transform.parent = p.transform;
			plane = p.AddComponent<IngameNeededDotPlane>();
		});
		plane.Init(null, 2, target.transform);
		Assert.False(plane.transform.GetChild(2).gameObject.activeSelf);
		Engine.Run(1);
		Assert.True(plane.becameVisible);
		target.transform.position = new Vector3(100, 0, 0);
		Engine.Run(2);
		Assert.False(plane.becameVisible);
		target.transform.position = new Vector3(200, 0, 0);
		Engine.Run(2);
		Assert.Equal(new Vector3(100, 2, 0), plane.transform.position);
	}

	[Fact]
	public void J32_GrassRandomizesOnceAndCacheKeepsMeshData()
	{
		RandomizeGrass g = null;
		Engine.Build(() => {
			g = new GameObject("Grass").AddComponent<RandomizeGrass>();
			g.affectYRotationRange = 180; g.affectScaleRange = 0.5f; g.affectXPositionRange = 1; g.affectYPositionRange = 5;
		});
		Engine.Run(1);
		Assert.Equal(Vector3.one, g.transform.localScale);
		g.executeNow = true;
		Engine.Run(1);
		Vector3 p = g.transform.position, s = g.transform.localScale;
		Assert.False(g.executeNow);
		Assert.True(s.x != 1f && s.x >= 0.5f && s.x <= 1.5f && p.y == 0f && Mathf.Abs(p.x) <= 1f);
		Engine.Run(1);
		Assert.Equal(s, g.transform.localScale);

		Mesh mesh = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 }, tangents = new[] { Vector4.one, Vector4.one, Vector4.one } };
		g.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
		VertexDataCache cache = g.gameObject.AddComponent<VertexDataCache>();
		cache.Cache();
		Assert.Equal(new[] { 0, 1, 2 }, cache.triangles);
		Assert.Equal(3, cache.tangents.Length);
	}

	[Fact]
	public void J33_LoopedEffectStopsThenDestroysItsParent()
	{
		GameObject parent = null, fx = null, light = null;
		Engine.Build(() => {
			parent = new GameObject("Holder", typeof(CFX_AutodestructWhenNoChildren));
			fx = new GameObject("Fx", typeof(ParticleSystem), typeof(CFX3_AutoStopLoopedEffect), typeof(CFX_AutoDestructShuriken));
			fx.transform.parent = parent.transform;
			fx.particleSystem.startLifetime = 1f;
			fx.GetComponent<CFX3_AutoStopLoopedEffect>().effectDuration = 1f;
			light = new GameObject("Flash", typeof(Light), typeof(CFX_LightIntensityFade));
			CFX_LightIntensityFade f = light.GetComponent<CFX_LightIntensityFade>();
			f.delay = 0.5f; f.duration = 1f; f.autodestruct = true;
		});
		Engine.Run(15);
		Assert.False(light.light.enabled);
		Engine.Run(45);
		Assert.True(light.light.enabled);
		Assert.InRange(light.light.intensity, 0.4f, 0.6f);
		Engine.Run(5);
		Assert.False(fx.particleSystem.isPlaying);
		Assert.True(fx.particleSystem.particleCount > 0);
		Engine.Run(120);
		Assert.False(fx || parent || light);
	}

	[Fact]
	public void J33_OnlyDeactivateKeepsEffect()
	{
		GameObject fx = null;
		Engine.Build(() => {
			fx = new GameObject("Fx", typeof(CFX_ShurikenThreadFix), typeof(CFX_AutoDestructShuriken));
			fx.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
			fx.particleSystem.playOnAwake = false;
			fx.particleSystem.loop = false; fx.particleSystem.duration = 0.5f; fx.particleSystem.startLifetime = 0.5f;
		});
		Engine.Run(1);
		Assert.True(fx.particleSystem.isPlaying);
		Engine.Run(90);
		Assert.True(fx != null && !fx.activeSelf);
	}

	[Fact]
	public void J33_DemoBrowsesSpawnsAndClears()
	{
		GameObject cam = null, fire = null;
		Engine.Build(() => {
			cam = MainCamera(new Vector3(0, 10, 0), Quaternion.Euler(90, 0, 0));
			CFX_Demo_RotateCamera r = cam.AddComponent<CFX_Demo_RotateCamera>();
			r.speed = 90; r.rotationCenter = new GameObject("Center").transform;
			GameObject ground = GameObject.CreatePrimitive(PrimitiveType.Cube);
			ground.transform.localScale = new Vector3(20, 1, 20);
			ground.transform.position = new Vector3(0, -0.5f, 0);
			GameObject demo = new GameObject("Demo");
			CFX3_Demo d = demo.AddComponent<CFX3_Demo>();
			d.groundCollider = ground.GetComponent<Collider>(); d.groundRenderer = ground.GetComponent<Renderer>(); d.range = 5;
			fire = new GameObject("Fire", typeof(ParticleSystem));
			fire.transform.parent = demo.transform;
			new GameObject("Smoke", typeof(ParticleSystem)).transform.parent = demo.transform;
		});
		Engine.Run(1);
		Assert.False(fire.activeSelf);
		GUI.Click(">"); Engine.Run(1);
		GUI.Click(">"); Engine.Run(1);
		GUI.Click("<"); GUI.Click("Rotate camera"); Engine.Run(1);
		Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f), true);
		Engine.Run(1);
		Input.SetMouse(Vector3.zero, false);
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Smoke(Clone)" && p.gameObject.activeSelf);
		Assert.NotEqual(Quaternion.Euler(90, 0, 0), cam.transform.rotation);
		GUI.Click("Random spawns"); Engine.Run(1);
		Engine.Run(58);
		Assert.Equal(3, Object.FindObjectsOfType<ParticleSystem>().Length - 2);
		GUI.Click("Clear"); Engine.Run(1);
		Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Length);
		Assert.Empty(Engine.Exceptions);
	}
}
