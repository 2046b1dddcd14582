/// <summary>
/// Math helpers beyond Mathf.
/// </summary>
public static class CustomMath
{
	public static class Utils
	{
		/// <summary>
		/// Maps value from [inMin, inMax] onto [outMin, outMax], held at the ends of the range.
		/// </summary>
		public static float Range(float value, float inMin, float inMax, float outMin, float outMax)
		{
			float	t	=	(value - inMin) / (inMax - inMin);
			if(t < 0)	t	=	0;
			if(t > 1)	t	=	1;
			return outMin + (outMax - outMin) * t;
		}
	}
}
