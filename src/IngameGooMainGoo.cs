using UnityEngine;

/// <summary>
/// The swarm's lead goo as the checkpoints handle it: the goos beside it, the swarm made anew from
/// a goo prefab, and the lead goo held still for a while.
/// </summary>
public class IngameGooMainGoo : MonoBehaviour
{
	public	static	IngameGooMainGoo	instance;
	public	Transform					gooToFollowStatic;
	public	MainGoo						mainGooS	=	new MainGoo();
	
	public class MainGoo
	{
		public	float	frozenUntil;
		
		public void FreezeGooMovementForAWhile(float time)
		{
			frozenUntil	=	Time.time + time;
		}
	}
	
	void Awake()
	{
		instance	=	this;
	}
	
	void FixedUpdate()
	{
		if(Time.time < mainGooS.frozenUntil && ScriptPlayer.geeChoosen != null && ScriptPlayer.geeChoosen.rigidbody != null)
			ScriptPlayer.geeChoosen.rigidbody.velocity	=	Vector3.zero;
	}
	
	public void DisableFellowGoos()
	{
		if(ScriptPlayer.system == null)	return;
		foreach(GameObject goo in ScriptPlayer.system.gooObjects)
			if(goo.transform != ScriptPlayer.geeChoosen)	goo.SetActive(false);
	}
	
	/// <summary>
	/// Makes goos from the prefab until more than minCount goos of the swarm are active.
	/// </summary>
	public void CreateFieldStructureMaybe(int minCount, GameObject gooPrefab)
	{
		if(ScriptPlayer.system == null || gooPrefab == null)	return;
		while(ScriptPlayer.system.gooObjects.FindAll(g => g.activeSelf).Count <= minCount)
			ScriptPlayer.system.SetGooIntoObjects((GameObject)Instantiate(gooPrefab, transform.position, Quaternion.identity));
	}
	
	/// <summary>
	/// The lead goo is put at pos, facing the target it goes on to.
	/// </summary>
	public void FollowGoo(Vector3 pos, Vector3 target)
	{
		if(ScriptPlayer.geeChoosen == null)	return;
		ScriptPlayer.geeChoosen.position	=	pos;
		ScriptPlayer.geeChoosen.LookAt(target);
	}
}
