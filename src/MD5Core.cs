/// <summary>
/// Computes MD5 digests in managed code. GetHash pads the input and feeds each 64-byte block
/// through GetHashBlock, which updates the four-word state passed to it by reference. GetHash then
/// writes that state out as 16 bytes. GetHashString encodes a string as UTF-8 first and formats the
/// digest as hex. Only static members are usable, because the constructor is private.
/// </summary>
public sealed class MD5Core
{
	private MD5Core()
	{
	}

	/// <summary>
	/// The MD5 digest (RFC 1321) of the UTF-8 bytes of input, as 32 lowercase hex digits.
	/// </summary>
	public static string GetHashString(string input)
	{
		byte[] hash = GetHash(System.Text.Encoding.UTF8.GetBytes(input));
		System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Pads the message with a 1 bit, zeros and its bit length to a multiple of 64 bytes, runs the
	/// block step on each block and gives A, B, C, D low byte first.
	/// </summary>
	public static byte[] GetHash(byte[] input)
	{
		ABCDStruct abcd = new ABCDStruct();
		// These are the RFC 1321 starting values of the four state words.
		abcd.A = 0x67452301;
		abcd.B = 0xefcdab89;
		abcd.C = 0x98badcfe;
		abcd.D = 0x10325476;

		// The buffer holds the message, the 0x80 byte and the 8-byte length, rounded up to whole
		// 64-byte blocks. Example: 55 bytes give 63/64*64+64 = 64. 56 bytes give 64/64*64+64 =
		// 128, because the marker and the length no longer fit in one block. Empty input gives 64.
		int padded = (input.Length + 8) / 64 * 64 + 64;
		byte[] message = new byte[padded];
		System.Array.Copy(input, message, input.Length);
		message[input.Length] = 0x80;
		// The length in bits is stored low byte first in the last eight bytes.
		ulong bits = (ulong)input.Length * 8;
		for (int i = 0; i < 8; i++)
		{
			message[padded - 8 + i] = (byte)(bits >> (8 * i));
		}

		for (int start = 0; start < padded; start += 64)
		{
			GetHashBlock(message, ref abcd, start);
		}

		byte[] hash = new byte[16];
		uint[] words = new uint[] { abcd.A, abcd.B, abcd.C, abcd.D };
		for (int i = 0; i < 16; i++)
		{
			// Each state word is written low byte first: A fills hash[0..3], and so on up to D in
			// hash[12..15].
			hash[i] = (byte)(words[i / 4] >> (8 * (i % 4)));
		}
		return hash;
	}

	internal static void GetHashBlock(byte[] input, ref ABCDStruct ABCDValue, int ibStart)
	{
		uint[] x = new uint[16];
		for (int i = 0; i < 16; i++)
		{
			int p = ibStart + i * 4;
			// The sixteen message words are read little-endian from the block.
			x[i] = (uint)(input[p] | input[p + 1] << 8 | input[p + 2] << 16 | input[p + 3] << 24);
		}

		uint a = ABCDValue.A;
		uint b = ABCDValue.B;
		uint c = ABCDValue.C;
		uint d = ABCDValue.D;

		// Runs four rounds of 16 steps, each round with its own mixing function f and word order
		// g. For example, step 17 uses word (5*17+1)%16 = 6.
		for (int i = 0; i < 64; i++)
		{
			uint f;
			int g;
			if (i < 16)
			{
				f = (b & c) | (~b & d);
				g = i;
			}
			else if (i < 32)
			{
				f = (b & d) | (c & ~d);
				g = (5 * i + 1) % 16;
			}
			else if (i < 48)
			{
				f = b ^ c ^ d;
				g = (3 * i + 5) % 16;
			}
			else
			{
				f = c ^ (b | ~d);
				g = (7 * i) % 16;
			}
			// Adds the round constant and the message word, then the registers rotate one place;
			// only b takes the left-rotated sum.
			uint sum = a + f + T[i] + x[g];
			a = d;
			d = c;
			c = b;
			b = b + (sum << S[i] | sum >> (32 - S[i]));
		}

		// Adding the block's result to the incoming state chains the blocks together.
		ABCDValue.A += a;
		ABCDValue.B += b;
		ABCDValue.C += c;
		ABCDValue.D += d;
	}

	// Shift amounts of the four rounds.
	static readonly int[] S = new int[]
	{
		7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22,
		5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20,
		4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23,
		6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21
	};

	// T[i] is the integer part of 2^32 * abs(sin(i + 1)).
	static readonly uint[] T = new uint[]
	{
		0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501,
		0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be, 0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
		0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa, 0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8,
		0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed, 0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
		0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c, 0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
		0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05, 0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
		0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039, 0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1,
		0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1, 0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391
	};
}
