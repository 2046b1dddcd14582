/*
 * A serializable colour in hue, saturation, brightness and alpha, with hue kept in 0..1, converted
 * from and to Unity's Color.
 */
using UnityEngine;

namespace Mivolia.VPaint
{
	[System.Serializable]
	public struct HSBColor
	{
		public float h;
		public float s;
		public float b;
		public float a;

		public HSBColor(float h, float s, float b, float a) : this()
		{
			this.h = h;
			this.s = s;
			this.b = b;
			this.a = a;
		}

		public HSBColor(float h, float s, float b) : this()
		{
			this.h = h;
			this.s = s;
			this.b = b;
			a = 1f;
		}

		public HSBColor(Color col) : this()
		{
			float max = Mathf.Max(col.r, Mathf.Max(col.g, col.b));
			float d = max - Mathf.Min(col.r, Mathf.Min(col.g, col.b));
			b = max;
			// Black has no defined saturation, so it gets 0.
			s = max > 0f ? d / max : 0f;
			a = col.a;
			if (d > 0f)
			{
				if (max == col.r)
					h = (col.g - col.b) / d;
				else if (max == col.g)
					h = 2f + (col.b - col.r) / d;
				else
					h = 4f + (col.r - col.g) / d;
				// The sector value is scaled to 0..1, and Repeat wraps negative values. Example:
				// pure blue (0,0,1) gives 4, so h = 4/6 ≈ 0.667.
				h = Mathf.Repeat(h / 6f, 1f);
			}
		}

		public Color ToColor()
		{
			return new Color(Channel(5f), Channel(3f), Channel(1f), a);
		}

		float Channel(float n)
		{
			float k = (n + Mathf.Repeat(h, 1f) * 6f) % 6f;
			// This is the HSV-to-RGB formula, where n = 5, 3 and 1 give red, green and blue.
			return b - b * s * Mathf.Max(0f, Mathf.Min(k, Mathf.Min(4f - k, 1f)));
		}
	}
}
