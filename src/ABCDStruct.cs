/// <summary>
/// The four 32-bit words of the MD5 state that MD5Core.GetHashBlock updates block by block.
/// </summary>
public struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
