// Stand-in for the Unity engine: TextMesh, 3D text drawn by the object's MeshRenderer. Nothing is
// drawn; the text mesh keeps what it is given.
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public sealed partial class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}
}
