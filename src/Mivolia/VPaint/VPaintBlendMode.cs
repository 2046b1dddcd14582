/*
 * Names the ways a layer's colours mix onto the layers below it.
 */
namespace Mivolia.VPaint
{
	public enum VPaintBlendMode
	{
		/// <summary>
		/// Blend.Colors treats this and SOURCE_ALPHA alike: the source colour replaces the target.
		/// </summary>
		NORMAL,
		SOURCE_ALPHA,
		MULTIPLY,
		ADD
	}
}
