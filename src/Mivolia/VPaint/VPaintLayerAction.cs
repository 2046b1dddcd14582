using UnityEngine;

namespace Mivolia.VPaint
{
	/// <summary>
	/// Serializable, so these adjustments are saved along with whatever references the action.
	/// </summary>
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

		/// <summary>
		/// By ref, so array elements passed in, such as colorBuffer[i], are changed in place.
		/// </summary>
		public void Apply(ref Color c, ref float t, VPaintActionType type)
		{
		}

		public void ApplyTo(VPaintLayer layer, params VPaintActionType[] types)
		{
		}
	}
}
