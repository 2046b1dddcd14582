public static class MissionTypeExtensions
{
	/// <summary>
	/// The tens digit of the mission type's two-digit value (firstLevelExit 10 gives 1).
	/// </summary>
	public static int GetTwoDigitValue(this LevelMenuMissions.MissionType type)
	{
		return (int)type / 10;
	}
}
