/*
 * Draws a sphere of the given radius in the debug view as three circles of line segments around
 * position, one each in the xy, xz and yz planes, lasting duration seconds.
 */
using UnityEngine;

/// <summary>
/// Debug drawing: a sphere as three circles of lines.
/// </summary>
public static class DebugExtension
{
	public static void DebugWireSphere(Vector3 position, Color color, float radius, float duration = 0)
	{
		const int	segments	=	16;
		for(int i = 0; i < segments; i++)
		{
			// With 16 segments each spans 22.5 degrees; segment 15 ends at 2π, which closes each
			// circle.
			float	a	=	i * 2 * Mathf.PI / segments, b	=	(i + 1) * 2 * Mathf.PI / segments;
			Vector3	p	=	new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * radius, q	=	new Vector3(Mathf.Cos(b), Mathf.Sin(b), 0) * radius;
			Debug.DrawLine(position + p, position + q, color, duration);
			Debug.DrawLine(position + new Vector3(p.x, 0, p.y), position + new Vector3(q.x, 0, q.y), color, duration);
			Debug.DrawLine(position + new Vector3(0, p.x, p.y), position + new Vector3(0, q.x, q.y), color, duration);
		}
	}
}
