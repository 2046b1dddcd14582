using UnityEngine;

namespace Mivolia.VPaint
{
	public static class Blend
	{
		/// <summary>
		/// Mixes source s with target t by the mode, then fades from t to the mix by opacity o.
		/// </summary>
		public static Color Colors(VPaintBlendMode mode, Color s, Color t, float o)
		{
			Color m;
			switch (mode)
			{
				case VPaintBlendMode.MULTIPLY:
					m = s * t;
					break;
				case VPaintBlendMode.ADD:
					m = s + t;
					break;
				default:
					m = s;
					break;
			}
			m = new Color(Mathf.Clamp01(m.r), Mathf.Clamp01(m.g), Mathf.Clamp01(m.b), s.a);
			return Color.Lerp(t, m, o);
		}
	}
}
