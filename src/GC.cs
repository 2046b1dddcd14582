/// <summary>
/// Garbage collection at the start of a level, so the loading's garbage is not collected while
/// playing.
/// </summary>
public static class GC
{
	public static void Setup()
	{
		System.GC.Collect();
	}
}
