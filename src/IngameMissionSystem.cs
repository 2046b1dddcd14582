using UnityEngine;

/// <summary>
/// The level's missions: puts a marker over each mission trigger that is not yet triggered.
/// </summary>
public class IngameMissionSystem : MonoBehaviour
{
	public	static	IngameMissionSystem	instance;
	public	GameObject					markerPrefab;
	
	void Awake()
	{
		instance	=	this;
	}
	
	public void SetupAdditionalMarkers()
	{
		if(markerPrefab == null)	return;
		foreach(MissionTriggerClass mtc in FindObjectsOfType<MissionTriggerClass>())
		{
			if(!mtc.triggered && mtc.transform.Find(markerPrefab.name) == null)
			{
				GameObject	marker	=	(GameObject)Instantiate(markerPrefab, mtc.transform.position, Quaternion.identity);
				marker.name				=	markerPrefab.name;
				marker.transform.parent	=	mtc.transform;
			}
		}
	}
}
