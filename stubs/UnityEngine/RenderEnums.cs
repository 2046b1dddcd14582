// Stand-in for the Unity engine: the rendering enums the game names (quality settings, lights).
namespace UnityEngine
{
	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum ShadowProjection { CloseFit = 0, StableFit = 1 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
}
