using UnityEngine;

/// <summary>
/// Finds the main camera's post processing; the checkpoints reset it when the swarm starts over.
/// </summary>
public class PostProcesserFetcher : MonoBehaviour
{
	public	bool	processing;
	
	public static PostProcesserFetcher GetPostProcess()
	{
		PostProcesserFetcher	pp	=	Camera.main.GetComponent<PostProcesserFetcher>();
		if(pp == null)	pp	=	Camera.main.gameObject.AddComponent<PostProcesserFetcher>();
		return pp;
	}
	
	public void ResetPostProcessing()
	{
		processing	=	false;
	}
}
