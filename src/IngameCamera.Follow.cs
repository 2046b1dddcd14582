using UnityEngine;

/// <summary>
/// The camera's following: the inlay rig that the main camera eases to is put at the goos' centre
/// and then kept at their height, or follows an object that is being moved.
/// </summary>
public partial class IngameCamera
{
	public	Camera	cam;

	/// <summary>
	/// (Re)starts the following: the rig is made once, and the next frame puts it at the goos' centre.
	/// </summary>
	void OnEnable()
	{
		cam = Camera.main;
		calcCenter = false;

		// The rig that is moved to an object or set is the parent of this object and of the inlay.
		if (inlayCamTr == null)
		{
			inlayCamTr = new GameObject("InlayCam").transform;
			inlayCamTr.parent = transform.parent ? transform.parent : new GameObject("InlayCamRig").transform;
			inlayCamTr.position = cam.transform.position;
		}
	}

	void Update()
	{
		if (moveObject)
		{
			MoveObjectCam();
			return;
		}

		if (ScriptPlayer.Controls.MainGoo == null)
			return;

		if (!calcCenter)
		{
			MoveCamera(CameraMovementStruct.instant);
			calcCenter = true;
		}
		else
			MoveCamera(CameraMovementStruct.catchUpTarget, 1f);
	}

	/// <summary>
	/// The distance between the two controllable goos that are farthest apart.
	/// </summary>
	float TestDistanceBetweenGoos()
	{
		Transform[] goos = ScriptPlayer.Controls.GetAllControlableGoos();
		float maxDist = 0;

		for (int i = 0; i < goos.Length; i++)
			for (int k = i + 1; k < goos.Length; k++)
				maxDist = Mathf.Max(maxDist, Vector3.Distance(goos[i].position, goos[k].position));

		return maxDist;
	}
}
