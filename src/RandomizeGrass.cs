using UnityEngine;

[ExecuteInEditMode]
public class RandomizeGrass : MonoBehaviour
{
	public float affectXRotationRange;
	public float affectYRotationRange;
	public float affectZRotationRange;
	
	public float affectScaleRange;
	
	public bool shouldRepositionY;
	
	public float affectXPositionRange;
	public float affectYPositionRange;
	public float affectZPositionRange;
	
	public bool executeNow;
	
	/// <summary>
	/// Run has an empty body, so none of these settings are applied.
	/// </summary>
	private void Run()
	{
	}
}
