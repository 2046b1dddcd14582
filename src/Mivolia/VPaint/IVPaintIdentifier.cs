namespace Mivolia.VPaint
{
	/// <summary>
	/// Marks what a layer's vertex data can belong to: a scene VPaintObject or a stored object.
	/// </summary>
	public interface IVPaintIdentifier
	{
	}
}
