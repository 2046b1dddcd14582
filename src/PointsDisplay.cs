using UnityEngine;

/// <summary>
/// Shows the goo count of IngamePoints on its TextMesh.
/// </summary>
public class PointsDisplay : MonoBehaviour
{
	public	Transform	thisTransform;
	public	TextMesh	pointsText;
	
	void Awake()
	{
		thisTransform	=	transform;
		if(pointsText == null)
			pointsText	=	GetComponent<TextMesh>();
	}
	
	public void Init(int points)
	{
		gameObject.SetActive(true);
		SetPoints(points);
	}
	
	public void SetPoints(int points)
	{
		pointsText.text	=	points.ToString();
	}
}
