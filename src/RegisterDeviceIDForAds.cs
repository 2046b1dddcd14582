/// <summary>
/// The count of checkpoint trigger types: the length of a checkpoint's reset flags.
/// </summary>
public static class RegisterDeviceIDForAds
{
	public	static	readonly	int	NUMBEROFTRIGGERTYPES	=	System.Enum.GetValues(typeof(CollisionObject.TriggerType)).Length;
}
