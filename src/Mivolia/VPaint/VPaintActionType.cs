namespace Mivolia.VPaint
{
	/// <summary>
	/// Which adjustment of a VPaintLayerAction to apply; PROJECTION applies all of them in order.
	/// </summary>
	public enum VPaintActionType
	{
		HUE,
		SATURATION,
		BRIGHTNESS,
		OPACITY,
		CONTRAST,
		TINT,
		PROJECTION
	}
}
