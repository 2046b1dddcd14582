/*
 * Stores one layer's colour adjustments and applies one kind of them to a colour and its separate
 * transparency value. Apply goes through HSB for hue, saturation and brightness, works on RGB for
 * contrast and tint, and changes only the transparency for opacity. For PROJECTION it runs each
 * kind from HUE up to, but not including, PROJECTION. ApplyTo runs the chosen kinds over every
 * vertex of a layer.
 */
using UnityEngine;

namespace Mivolia.VPaint
{
	[System.Serializable]
	public class VPaintLayerAction
	{
		public float hueAdjustment;
		public float saturationAdjustment;
		public float brightnessAdjustment;
		public float opacityAdjustment;
		public float contrastAdjustment;
		public float contrastThreshhold;
		public float tintColorOpacity;
		public bool tintUseValue;
		public bool tintInvertUseValue;
		public Color tintColor = Color.white;

		public void Apply(ref Color c, ref float t, VPaintActionType type)
		{
			HSBColor hsb = new HSBColor(c);
			switch (type)
			{
				case VPaintActionType.HUE:
					// Hue wraps around, so 0.9 + 0.2 gives 0.1.
					hsb.h = Mathf.Repeat(hsb.h + hueAdjustment, 1f);
					break;
				case VPaintActionType.SATURATION:
					hsb.s = Mathf.Clamp01(hsb.s + saturationAdjustment);
					break;
				case VPaintActionType.BRIGHTNESS:
					hsb.b = Mathf.Clamp01(hsb.b + brightnessAdjustment);
					break;
				case VPaintActionType.OPACITY:
					t = Mathf.Clamp01(t + opacityAdjustment);
					// Returns before the HSB write-back, so the colour itself is left untouched.
					return;
				case VPaintActionType.CONTRAST:
					c = new Color(Contrast(c.r), Contrast(c.g), Contrast(c.b), c.a);
					return;
				case VPaintActionType.TINT:
					// With tintUseValue the tint follows the colour's brightness (or its inverse).
					float w = tintColorOpacity;
					if (tintUseValue)
						w *= tintInvertUseValue ? 1f - hsb.b : hsb.b;
					Color tint = tintColor;
					tint.a = c.a;
					// The tint takes the colour's own alpha, so tinting never changes alpha.
					c = Color.Lerp(c, tint, w);
					return;
				case VPaintActionType.PROJECTION:
					// Each step reads the colour left by the one before it, so the order of the
					// enum values decides the result.
					for (VPaintActionType a = VPaintActionType.HUE; a < VPaintActionType.PROJECTION; a++)
						Apply(ref c, ref t, a);
					return;
			}
			c = hsb.ToColor();
		}

		// Spreads channels away from (or toward) the threshold.
		float Contrast(float v)
		{
			// Example: with threshold 0.5 and adjustment 1, the value 0.75 becomes 1 and 0.25
			// becomes 0.
			return Mathf.Clamp01((v - contrastThreshhold) * (1f + contrastAdjustment) + contrastThreshhold);
		}

		public void ApplyTo(VPaintLayer layer, params VPaintActionType[] types)
		{
			foreach (VPaintVertexData data in layer.paintData)
			{
				if (data.colors == null)
					continue;
				if (data.transparency == null)
				{
					// Missing transparency is created fully opaque, so that opacity actions have a
					// value to change.
					data.transparency = new float[data.colors.Length];
					for (int i = 0; i < data.transparency.Length; i++)
						data.transparency[i] = 1f;
				}
				// Stops at the shorter of the two arrays if their lengths differ.
				for (int i = 0; i < data.colors.Length && i < data.transparency.Length; i++)
					foreach (VPaintActionType type in types)
						Apply(ref data.colors[i], ref data.transparency[i], type);
			}
		}
	}
}
