// Stand-in for the Unity engine: Light. Nothing is lit; a light keeps its settings.
namespace UnityEngine
{
	public partial class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}
}
