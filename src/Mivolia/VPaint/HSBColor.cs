using UnityEngine;

namespace Mivolia.VPaint
{
	[System.Serializable]
	public struct HSBColor
	{
		public float h;
		public float s;
		public float b;
		public float a;

		/// <summary>
		/// Chaining to this() zeroes every field before the body runs, as struct constructors must
		/// assign all fields.
		/// </summary>
		public HSBColor(float h, float s, float b, float a) : this()
		{
		}

		public HSBColor(float h, float s, float b) : this()
		{
		}

		public HSBColor(Color col) : this()
		{
		}
	}
}
