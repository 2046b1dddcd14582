using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Steers the goos. The swarm's instance (ScriptPlayer.Controls) turns the player's touch into a
/// velocity for every goo and knows the goos and the one that leads them; an instance on a level
/// object hands the goos that touch it the object's motion.
/// </summary>
public class IngameControls : MonoBehaviour
{
	public enum GOOTYPE
	{
		CONTROLABLE,
		IRRELEVANT
	}

	public enum SwarmBehaveEnum
	{
		crowdMovesPathToPath,
		gooMovesOutOfSwarm,
		gooStayStill
	}

	public enum SwarmBehaviour2
	{
		crowdMovesPathToPath,
		gooMovesOutOfSwarm,
		gooStayStill
	}

	public	static	int			eaterCount;

	public	SwarmBehaviour2		swarmBehaveStatus;
	public	float				swarmLerpValue			= 0.2f;
	public	float				outOfSwarmBarrier;
	public	int					thisLineNr;
	public	Vector3				thirdPartyObjectVelocity;
	public	Vector3				sendVecToAdd;
	public	IngameControls		sendToOtherControl;

	// the swarm's instance
	public	Transform			MainGoo;
	public	Transform			gooControlSphere;
	public	GooControls[]		allGooControls			= new GooControls[0];
	public	float				touchVelocity			= 2f;
	public	float				maxInputVelocity		= 8f;
	public	float				velocityLerp			= 0.2f;
	public	float				directionDifferenceToChangeGoo	= 120f;

			SystemInit			system;
			Vector3				previousInput;
			Vector3				lastPosition;
			List<Transform>		pushingGoos				= new List<Transform>();

	public void Init(SystemInit sys)
	{
		system = sys;
	}

	void Start()
	{
		lastPosition = transform.position;
	}

	void FixedUpdate()
	{
		if (this != ScriptPlayer.Controls)
		{
			thirdPartyObjectVelocity = (transform.position - lastPosition) / Time.deltaTime;
			lastPosition = transform.position;
			return;
		}

		if (system == null || system.State != SystemInit.LevelState.ingame || ScriptPlayer.geeChoosen == null)
			return;

		// The touch (or the mouse) pulls the swarm towards itself, faster the farther it is from the main goo.
		Vector3 input = Vector3.zero;
		if (!Constants.IngameVar.constNoInput && (Input.touchCount > 0 || Input.GetMouseButton(0)))
		{
			Vector3 screenPos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			screenPos.z = Camera.main.WorldToScreenPoint(ScriptPlayer.geeChoosen.position).z;
			input = Camera.main.ScreenToWorldPoint(screenPos) - ScriptPlayer.geeChoosen.position;
			input.z = 0;
			input = Vector3.ClampMagnitude(input * touchVelocity, maxInputVelocity);

			// A sharp turn hands the lead to the goo that is ahead in the new direction.
			if (previousInput != Vector3.zero && Vector3.Angle(previousInput, input) > directionDifferenceToChangeGoo)
				ChooseMainGoo(input, ScriptPlayer.geeChoosen.rigidbody.velocity);
			previousInput = input;
		}

		// Backwards, as a goo that dies leaves the list.
		for (int i = system.swarm.gooObjects.Count - 1; i >= 0; i--)
			system.swarm.gooObjects[i].GetComponent<IngameSchwarm>().InputVelocity(input, velocityLerp, false, this);
	}

	/// <summary>
	/// Makes the controllable goo that is farthest ahead in dir the main goo (a lost one only when no
	/// other lives); every goo of the swarm follows it from then on.
	/// </summary>
	public void ChooseMainGoo(Vector3 dir, Vector3 velocity)
	{
		Transform chosen = null;
		bool chosenControlable = false;
		float ahead = float.MinValue;
		foreach (GooControls goo in allGooControls)
		{
			if (goo == null || goo.state == GooControls.GooState.dead)
				continue;
			bool controlable = goo.state == GooControls.GooState.controlable;
			if (chosenControlable && !controlable || controlable == chosenControlable && Vector3.Dot(goo.transform.position, dir) <= ahead)
				continue;
			chosen = goo.transform;
			chosenControlable = controlable;
			ahead = Vector3.Dot(chosen.position, dir);
		}
		if (chosen == null)
			return;

		ScriptPlayer.geeChoosen = chosen;
		for (int i = 0; i < system.swarm.gooObjects.Count; i++)
			system.swarm.gooObjects[i].GetComponent<IngameSchwarm>().SetNewMainGoo(chosen, chosen.rigidbody, i, velocity);
		system.gameCamera.MainGooChanged(chosen.position);
	}

	public Transform[] GetAllGoos()
	{
		return GetGoos(false, GooControls.GooState.dead);
	}

	public Transform[] GetAllControlableGoos()
	{
		return GetGoos(true, GooControls.GooState.controlable);
	}

	public Transform[] GetAllInControlableGoos()
	{
		return GetGoos(true, GooControls.GooState.inControlable);
	}

	/// <summary>
	/// The living goos in the given state, or (withState false) all living goos.
	/// </summary>
	Transform[] GetGoos(bool withState, GooControls.GooState state)
	{
		List<Transform> goos = new List<Transform>();
		foreach (GooControls goo in allGooControls)
		{
			if (goo != null && goo.state != GooControls.GooState.dead && (!withState || goo.state == state))
				goos.Add(goo.transform);
		}
		return goos.ToArray();
	}

	public void InstructCollisionEnter(Transform goo, Collision collisionInfo)
	{
		if (sendToOtherControl)
			sendToOtherControl.InstructCollisionEnter(goo, collisionInfo);
	}

	/// <summary>
	/// A goo that touches the object stands on it, so it is not jumping; once the object moves the goo
	/// starts to push it, with one of its pushing sounds.
	/// </summary>
	public void InstructCollisionStay(Transform goo, Collision collisionInfo, ref float jumpingLerpValue01, ref bool jumping, ref AudioClip[] gooStartPushing)
	{
		jumping = false;
		jumpingLerpValue01 = 0;

		if (thirdPartyObjectVelocity != Vector3.zero && !pushingGoos.Contains(goo))
		{
			pushingGoos.Add(goo);
			if (gooStartPushing != null && gooStartPushing.Length > 0)
				AudioSource.PlayClipAtPoint(gooStartPushing[Random.Range(0, gooStartPushing.Length)], goo.position);
		}
	}

	public void InstructCollisionExit(Transform goo)
	{
		pushingGoos.Remove(goo);

		if (sendToOtherControl)
			sendToOtherControl.InstructCollisionExit(goo);
	}

	/// <summary>
	/// Does nothing; its only caller is IngameSchwarm.VertexPainting, which nothing calls.
	/// </summary>
	public void ApplyVertexUvsColor(int vertexNr)
	{
	}
}
