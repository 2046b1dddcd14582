using UnityEngine;

/// <summary>
/// The player's motor: the player stands where the goo that leads the swarm is, and the motor puts
/// the swarm on the checkpoint it starts from. matteLeft is set when the last goo is lost.
/// </summary>
public class ThirdPersonController : MonoBehaviour
{
	public	static	bool	matteLeft;
	
	void LateUpdate()
	{
		if(ScriptPlayer.Controls != null && ScriptPlayer.Controls.MainGoo != null)
			transform.position	=	ScriptPlayer.Controls.MainGoo.position;
	}
	
	/// <summary>
	/// Moves the swarm so that the player's goo stands on the checkpoint to play, else on the
	/// level's start checkpoint.
	/// </summary>
	public void MoveToStartCheckpoint()
	{
		SystemInit	sys	=	SystemInit.GetInstance();
		CheckPoint	cp	=	Globals.globals.data.checkpointToPlay != null ? Globals.globals.data.checkpointToPlay : sys.startCheckpoint;
		if(cp == null || sys.gameManager.goo == null)
			return;
		
		Vector3	shift	=	cp.transform.position - sys.gameManager.goo.transform.position;
		foreach(GameObject goo in sys.swarm.gooObjects)
			goo.transform.position	+=	shift;
	}
}
