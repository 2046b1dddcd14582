// Stand-in for the Unity engine: FixedJoint (the level's rocks only find and remove their joints).
namespace UnityEngine
{
	public partial class FixedJoint : Component
	{
	}
}
