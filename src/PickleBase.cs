/// <summary>
/// The actions that can be asked of the sound library.
/// </summary>
public class PickleBase
{
	public enum PickleActionName
	{
		StopAll_Sound
	}
}
