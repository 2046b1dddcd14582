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
	
	private void Update()
	{
		if (executeNow) Run();
	}

	/// <summary>
	/// Turns, scales and moves the grass once by a random amount within each range (Y only when
	/// shouldRepositionY is set), then clears executeNow.
	/// </summary>
	private void Run()
	{
		executeNow = false;
		Transform tr = transform;
		tr.localRotation *= Quaternion.Euler(Random.Range(-affectXRotationRange, affectXRotationRange), Random.Range(-affectYRotationRange, affectYRotationRange), Random.Range(-affectZRotationRange, affectZRotationRange));
		tr.localScale *= 1f + Random.Range(-affectScaleRange, affectScaleRange);
		float y = shouldRepositionY ? Random.Range(-affectYPositionRange, affectYPositionRange) : 0f;
		tr.localPosition += new Vector3(Random.Range(-affectXPositionRange, affectXPositionRange), y, Random.Range(-affectZPositionRange, affectZPositionRange));
	}
}
