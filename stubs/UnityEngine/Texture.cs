// Stand-in for the Unity engine: Texture and Texture2D. A texture keeps its size; nothing is
// drawn, so there are no pixels (missing art is a blank texture of some size).
namespace UnityEngine
{
	public partial class Texture : Object
	{
		internal int widthValue, heightValue;

		public int width { get { return widthValue; } }
		public int height { get { return heightValue; } }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			widthValue = width;
			heightValue = height;
		}
	}
}
