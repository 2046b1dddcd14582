using UnityEngine;
using System.Collections;

public partial class IngamePoints
{
	public	static	bool				gooDependingOnOutOfSwarm;
	
	public	PointsDisplay				coPointsDisp;
	public	GameObject					goo2Display, gooCount2Display;
	public	bool						generatorStarter;
	public	float						particlePower;
	/// <summary>
	/// Set by the energy bar when it is full.
	/// </summary>
	public	bool						energyFull;
	
			bool						init, initDeathViz;
			MaterialPropertyBlock		mpb;
			Material					tarpGooDeadLightMaterial;
			DoPlaySound[]				lastRead			=	new DoPlaySound[2];
			int							gooCountHanded;
	
	OperationsData	optimizationsOperationsData	{ get { return system.gamePlayOperationsData; } }
	DoPlaySound		energyDeviceForDeath		{ get { return GetLastRead(ReadType.SoundLibrary); } }
	
	/// <summary>
	/// The screen's size in world units, at the main camera's near plane.
	/// </summary>
	Vector2 GooScreenSize
	{
		get
		{
			Camera	c	=	Camera.main;
			Vector3	size	=	c.ViewportToWorldPoint(new Vector3(1, 1, c.nearClipPlane)) - c.ViewportToWorldPoint(new Vector3(0, 0, c.nearClipPlane));
			return new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y));
		}
	}
	
	/// <summary>
	/// The screen's lower left corner in world units, at the main camera's near plane.
	/// </summary>
	Vector2 GooScreenLimit
	{
		get
		{
			Camera	c	=	Camera.main;
			return c.ViewportToWorldPoint(new Vector3(0, 0, c.nearClipPlane));
		}
	}
	
	/// <summary>
	/// The height of the camera's view, depth units beyond its near plane.
	/// </summary>
	float GetSizeForY(Transform camTr, float depth)
	{
		Camera	c	=	camTr.GetComponent<Camera>();
		float	z	=	c.nearClipPlane + depth;
		return (c.ViewportToWorldPoint(new Vector3(0, 1, z)) - c.ViewportToWorldPoint(new Vector3(0, 0, z))).magnitude;
	}
	
	/// <summary>
	/// Joins the level's energy bar, which StopEnergyBar hides.
	/// </summary>
	public void LevelStarted()
	{
		levelTime			=	Time.time;
		energybarVizScript	=	(Inlay)FindObjectOfType(typeof(Inlay));
		if(energybarVizScript != null)
			energypool		=	energybarVizScript.gameObject;
	}
	
	/// <summary>
	/// Hands each change of the goo count on to the level's goo amount and the HUD.
	/// </summary>
	void Update()
	{
		if(init && gooCount != gooCountHanded)
		{
			system.currentGooAmount	+=	gooCount - gooCountHanded;
			gooCountHanded			=	gooCount;
			system.IngameHUD.UpdateHUD();
		}
	}
	
	/// <summary>
	/// Plays the level's atmosphere once the level has had its first frame.
	/// </summary>
	IEnumerator LevelStartAudio()
	{
		yield return	null;
		atmoEnergy.audio.Play();
	}
	
	/// <summary>
	/// Finds the named sound object of the type (a child of "SoundLibrary" or "AudioManager"),
	/// making it when it is missing, and keeps it for GetLastRead.
	/// </summary>
	DoPlaySound GetRead(ReadType type)
	{
		GameObject	go	=	GameObject.Find(type.ToString());
		if(go == null)
			go	=	new GameObject(type.ToString(), typeof(DoPlaySound));
		
		lastRead[(int)type]	=	go.GetComponent<DoPlaySound>();
		if(type == ReadType.SoundLibrary)
			DoPlaySound.soundList	=	lastRead[(int)type];
		return lastRead[(int)type];
	}
	
	DoPlaySound GetLastRead(ReadType type)
	{
		return lastRead[(int)type] != null ? lastRead[(int)type] : GetRead(type);
	}
	
	/// <summary>
	/// The swarm is lost after a checkpoint: the level starts over from it. What was registered with
	/// it comes back with the counter and energy it had, and its goo count of new goos stands on it,
	/// led by one of them.
	/// </summary>
	void StartOverFromCheckpoint()
	{
		checkPoint.StartAllOver();
		gooCount	=	checkPoint.gooCount;
		for(int i = 0; i < gooCount; i++)
			CreateGoo();
		coPointsDisp.SetPoints(gooCount);
		ScriptPlayer.Controls.ChooseMainGoo(Vector3.zero, Vector3.zero);
		system.gameManager.goo	=	ScriptPlayer.geeChoosen.gameObject;
		mainCameraUse.PlayerMotor.MoveToStartCheckpoint();
	}
}
