public sealed class MD5Core
{
	/// <summary>
	/// A private constructor blocks instances; only static members are used.
	/// </summary>
	private MD5Core()
	{
	}

	/// <summary>
	/// ABCDValue is by ref, so the caller's state is updated in place. ibStart is the offset into
	/// input.
	/// </summary>
	internal static void GetHashBlock(byte[] input, ref ABCDStruct ABCDValue, int ibStart)
	{
	}
}
