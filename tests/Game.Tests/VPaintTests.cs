/*
 * Checks the vertex paint library with small meshes built in code. Obj puts a mesh of the given
 * vertices and a VPaintObject on a new GameObject, Data fills one color per vertex, Layer wraps
 * the data in a layer, and Near compares colors with alpha included. The cases cover directional
 * and radial blending onto target meshes, blend modes and MergeColors, HSB round trips, layer
 * actions, and sanitizing, collapsing and clearing a layer stack.
 */
using System.Collections.Generic;
using Mivolia.VPaint;
using UnityEngine;
using Xunit;

public class VPaintTests : EngineTest
{
	static VPaintObject Obj(string name, Vector3 pos, params Vector3[] verts)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		Mesh mesh = new Mesh();
		mesh.vertices = verts;
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		return go.AddComponent<VPaintObject>();
	}

	static VPaintVertexData Data(VPaintObject obj, Color c, float[] t = null)
	{
		// Transparency stays null unless it is passed in; colors are sized to the mesh's
		// vertexCount.
		VPaintVertexData d = new VPaintVertexData { vpaintObject = obj, transparency = t, colors = new Color[obj.mesh.vertexCount] };
		for (int i = 0; i < d.colors.Length; i++) d.colors[i] = c;
		return d;
	}

	static VPaintLayer Layer(params VPaintVertexData[] data)
	{
		VPaintLayer l = new VPaintLayer();
		l.paintData.AddRange(data);
		return l;
	}

	static void Near(Color e, Color c)
	{
		// Casting the difference to Vector4 makes alpha count toward the squared distance; the
		// message shows both colors.
		Assert.True(((Vector4)(e - c)).sqrMagnitude < 1e-6f, e + " != " + c);
	}

	[Fact]
	public void BlendDirectionalRendersLayersAndActionsOnTargetMesh()
	{
		VPaintObject ground = null, bare = null, target = null, twin = null;
		Engine.Build(() =>
		{
			ground = Obj("Ground", new Vector3(2, 0, 0), new Vector3(-1, -0.5f, -1), new Vector3(1, 0.5f, 1));
			ground.gameObject.AddComponent<MeshCollider>().sharedMesh = ground.mesh;
			bare = Obj("Bare", Vector3.zero, Vector3.zero);
			target = Obj("Target", new Vector3(2, 0, 0), Vector3.zero, Vector3.right * 3);
			twin = Obj("Twin", new Vector3(2, 0, 0), Vector3.zero, Vector3.right * 3);
		});
		VPaintLayer shade = new VPaintLayer();
		shade.action.brightnessAdjustment = -0.05f;
		// 5 hits per layer at (2, 0.5, 0) on Ground (Bare has no collider), once for both targets:
		// the top layer's 5 steps of -0.05 reach only the vertex within falloff 1 of them.
		VPaintUtility.BlendDirectional(new[] { Layer(Data(target, Color.red), Data(twin, Color.red)), shade }, new[] { ground, bare }, new[] { target, twin }, Vector3.up, 3f, 1f, 1f, null, new Bounds());
		Engine.Step(0.02f);
		foreach (VPaintObject t in new[] { target, twin })
		{
			// 1 minus 5 times 0.05 gives the 0.75 red at vertex 0 (world x 2, 0.5 below the hits);
			// vertex 1 at world x 5 stays red.
			Near(new Color(0.75f, 0f, 0f), t.mesh.colors[0]);
			Near(Color.red, t.mesh.colors[1]);
		}
	}

	[Fact]
	public void BlendRadialFadesActionToRadiusInsideBounds()
	{
		VPaintObject rock = null, ground = null;
		Engine.Build(() =>
		{
			rock = Obj("Rock", Vector3.zero, Vector3.zero);
			// The vertices sit at world x 0, 1 and 3, that is 0, 1 and 3 away from the rock,
			// against a radius of 2.
			ground = Obj("Ground", new Vector3(10, 0, 0), new Vector3(-10, 0, 0), new Vector3(-9, 0, 0), new Vector3(-7, 0, 0));
		});
		VPaintLayer[] shade = { new VPaintLayer() };
		shade[0].action.brightnessAdjustment = -0.5f;
		VPaintUtility.BlendRadial(shade, new[] { rock }, new[] { ground }, 2f);
		Color[] c = ground.mesh.colors;
		// The full -0.5 applies at distance 0, half of it at distance 1, and nothing at distance
		// 3.
		Near(new Color(0.5f, 0.5f, 0.5f), c[0]);
		Near(new Color(0.75f, 0.75f, 0.75f), c[1]);
		Near(Color.white, c[2]);
		// The bounds cover x 0.5 to 1.5, so only the vertex at x 1 must be shaded; the one at x 0
		// must stay white.
		VPaintUtility.BlendRadial(shade, new[] { rock }, new[] { ground }, 2f, 1f, new Bounds(new Vector3(1, 0, 0), Vector3.one));
		c = ground.mesh.colors;
		Near(Color.white, c[0]);
		Near(new Color(0.75f, 0.75f, 0.75f), c[1]);
	}

	[Fact]
	public void BlendModesAndMergeColorsWeighOpacity()
	{
		Color s = new Color(0.8f, 0.5f, 0.2f), t = new Color(0.5f, 0.5f, 1f);
		// NORMAL at 0.5 gives the midpoint, for example (0.8 + 0.5) / 2 = 0.65; MULTIPLY gives
		// products such as 0.8 x 0.5 = 0.4; ADD must give white, where sums such as 1.3 are above
		// 1.
		Near(new Color(0.65f, 0.5f, 0.6f), Blend.Colors(VPaintBlendMode.NORMAL, s, t, 0.5f));
		Near(new Color(0.4f, 0.25f, 0.2f), Blend.Colors(VPaintBlendMode.MULTIPLY, s, t, 1f));
		Near(Color.white, Blend.Colors(VPaintBlendMode.ADD, s, t, 1f));

		// SOURCE_ALPHA: opacity 0.8 x (0.5 x 0.4); green masked off; alpha pass uses source only.
		Color[] target = { Color.black };
		float[] targetT = { 0.4f };
		VPaintUtility.MergeColors(new[] { Color.white }, new[] { 0.5f }, target, targetT, VPaintBlendMode.SOURCE_ALPHA, 0.8f, true, false, true, true);
		Near(new Color(0.16f, 0f, 0.16f), target[0]);
		Assert.Equal(0.44f, targetT[0], 3);
		target[0] = Color.black;
		// Without target transparency the alpha pass (1 toward 0.5 by 0.8) lands in target's alpha.
		VPaintUtility.MergeColors(new[] { Color.white }, new[] { 0.5f }, target, null, VPaintBlendMode.NORMAL, 0.8f, true, true, true, true);
		// White over black at opacity 0.8 gives 0.8 in each channel.
		Near(new Color(0.8f, 0.8f, 0.8f, 0.6f), target[0]);
	}

	[Fact]
	public void HsbConvertsBothWays()
	{
		// Green's hue is 1/3 to four decimals; the round trip also has to keep alpha 0.5, gray and
		// black.
		Assert.Equal(1f / 3f, new HSBColor(Color.green).h, 4);
		foreach (Color c in new[] { new Color(0.2f, 0.6f, 0.4f, 0.5f), new Color(0.9f, 0.1f, 0.7f), new Color(0.3f, 0.2f, 0.9f), Color.gray, Color.black })
			Near(c, new HSBColor(c).ToColor());
	}

	[Fact]
	public void LayerActionAdjustsColorsAndTransparency()
	{
		Color c = Color.red;
		float t = 1f;
		// A hue shift of 1/3 must turn red into green, and removing all saturation from it must
		// then give white.
		new VPaintLayerAction { hueAdjustment = 1f / 3f }.Apply(ref c, ref t, VPaintActionType.HUE);
		Near(Color.green, c);
		new VPaintLayerAction { saturationAdjustment = -1f }.Apply(ref c, ref t, VPaintActionType.SATURATION);
		Near(Color.white, c);
		c = new Color(0.25f, 0.5f, 0.75f);
		// Contrast 1 around threshold 0.5 must push 0.25 down to 0 and 0.75 up to 1, and leave 0.5
		// where it is.
		new VPaintLayerAction { contrastAdjustment = 1f, contrastThreshhold = 0.5f }.Apply(ref c, ref t, VPaintActionType.CONTRAST);
		Near(new Color(0f, 0.5f, 1f), c);
		c = Color.gray;
		new VPaintLayerAction { tintColor = Color.black, tintColorOpacity = 1f, tintUseValue = true, tintInvertUseValue = true }.Apply(ref c, ref t, VPaintActionType.TINT);
		// The expected 0.25 is halfway from gray toward black.
		Near(new Color(0.25f, 0.25f, 0.25f), c);

		VPaintLayer layer = Layer(new VPaintVertexData { colors = new[] { Color.red, Color.white } });
		// The data has no transparency; after ApplyTo, both vertices must have transparency 0.75
		// and brightness -0.5 must halve each color.
		new VPaintLayerAction { opacityAdjustment = -0.25f, brightnessAdjustment = -0.5f }.ApplyTo(layer, VPaintActionType.OPACITY, VPaintActionType.BRIGHTNESS);
		Assert.Equal(new[] { 0.75f, 0.75f }, layer.paintData[0].transparency);
		Near(new Color(0.5f, 0f, 0f), layer.paintData[0].colors[0]);
		Near(Color.gray, layer.paintData[0].colors[1]);
	}

	[Fact]
	public void StackSanitizeDropsInvalidDataThenCollapsesAndClears()
	{
		VPaintObject a = null, b = null, gone = null;
		Engine.Build(() =>
		{
			a = Obj("A", Vector3.zero, Vector3.zero, Vector3.one);
			b = Obj("B", Vector3.zero, Vector3.zero);
			gone = Obj("Gone", Vector3.zero, Vector3.zero);
		});
		// The top layer holds data for a, for b, for an object that is destroyed below, and a
		// second entry for a with one transparency value for its two vertices.
		VPaintLayer top = Layer(Data(a, Color.blue, new[] { 0.5f, 0.5f }), Data(b, Color.red), Data(gone, Color.red), Data(a, Color.red, new[] { 1f }));
		VPaintLayerStack stack = new VPaintLayerStack { layers = new List<VPaintLayer> { Layer(Data(a, Color.red)), null, top }, currentLayer = 2 };
		Object.Destroy(gone.gameObject);
		Engine.Step(0.02f);

		stack.Sanitize();
		Assert.Equal(2, stack.layers.Count);
		// With the null layer dropped, currentLayer must move from 2 to 1 so it still refers to
		// the top layer.
		Assert.Equal(1, stack.currentLayer);
		Assert.Equal(2, top.paintData.Count);
		stack.Sanitize(new List<IVPaintIdentifier> { a });
		Assert.Single(top.paintData);

		// Blue at transparency 0.5 over the red base layer must give half red and half blue; after
		// Collapse, the single remaining layer must give the same color.
		Color blended = new Color(0.5f, 0f, 0.5f, 0.75f);
		Near(blended, new VPaintLayerBlender(stack.layers).GetBlendedColors(a)[1]);
		stack.Collapse();
		Assert.Single(stack.layers);
		Near(blended, new VPaintLayerBlender(stack.layers).GetBlendedColors(a)[1]);
		stack.Clear();
		Assert.Empty(stack.layers);
	}
}
