using UnityEngine;

/// <summary>
/// What an obstacle does to a goo that touches it; IngameSchwarm reads the flags on collision.
/// </summary>
public class DoTheObstacleEffect : MonoBehaviour
{
	public	bool	blocking;
	public	bool	flingOut;
	public	bool	flipUp;
	public	bool	going2jump;
	public	bool	sticky;
}
