/// <summary>
/// The game's user layers beside the goo (10) and ground (12) layers that the scripts use by number.
/// </summary>
public static class GameObjectLayers
{
	public enum Mask
	{
		FOG_GRASS		=	13,
		FIRST_TERRAIN	=	14
	}
}
