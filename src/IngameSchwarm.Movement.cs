using UnityEngine;
using System.Collections;

/// <summary>
/// The goo's movement in the swarm: following the main goo, keeping its distance to it, the
/// obstacles' effects, leaving the swarm and dying.
/// </summary>
public partial class IngameSchwarm
{
	// The distance to the main goo, measured by CorrectSpeed.
	float distance { get { return _distance; } set { _distance = value; } }

	public	Transform	attachedTo;
			float		distFromRight;
			int			updateRate		= 5;
			float		velocityLerpValue01;
			bool		vertexPaintDebugColors;
			string		comesInMenuSoundName;
			Transform	previousTr;
			Mesh		previousVertexMesh;
			Quaternion	rotation		= Quaternion.identity;

	OperationsData	optimizationsOperationsData	{ get { return system.gamePlayOperationsData; } }
	OperationsData	optimizationsData			{ get { return system.gamePlayOperationsData; } }
	// Sticky obstacles hold a goo to its main goo.
	Transform		gofta						{ get { return mainGooTr; } }
	// The main goo's body: the child "Collider" that Init gives every goo.
	Transform		mainGooBodyCollider			{ get { return mainGooTr.Find("Collider"); } }

	void Update()
	{
		frames++;

		// A new main goo takes the lead a moment after it was chosen (SetNewMainGoo).
		if(thisIsMainGooDelay && Time.time >= thisIsMainGooDelayTimer)
		{
			thisIsMainGooDelay = false;
			if(mainGooTr == tr)
				ThisIsMainGoo(rg.velocity);
		}
	}

	/// <summary>
	/// The goo takes on the swarm's velocity limits and distances; a new main goo also takes on the
	/// velocity it is handed.
	/// </summary>
	void SetNewSwarmValues(Vector3 newSpeedVeloVec)
	{
		OperationsData.Som som = optimizationsOperationsData.som;

		maxVelo = som.maxVelocity;
		minDist = minDistStart = som.minDistance;
		minDistIncreasement = som.minDistanceIncreasement;
		maxDist = som.maxDistance;
		minFrameCountForDistance = minFrameCountForDistanceStart = som.minFramesForDistance;
		rg.velocity = newSpeedVeloVec;
	}

	/// <summary>
	/// Measures the distance to the main goo. After its first minFrameCountForDistance frames a
	/// follower farther than maxDist is drawn back to the main goo and one nearer than minDist is
	/// pushed off it; it moves at least as fast as the swarm's least velocity.
	/// </summary>
	void CorrectSpeed(ref Vector3 veloToGo, int directionCase, ref Vector3 mVelo, ref Vector3 cVelo, ref float dist)
	{
		Vector3 toMain = mainGooTr.position - tr.position;
		dist = toMain.magnitude;

		if(thisIsMainGoo || frames < minFrameCountForDistance)
			return;

		minVelo = system.somController.movingMinVelocity;

		// A goo on top of the main goo (as goos are born) moves off it in any direction along the ground.
		Vector3 away = dist > 0.001f ? -toMain / dist : Vector3.Scale(Random.onUnitSphere, new Vector3(1, 0, 1)).normalized;
		Vector3 correction = Vector3.zero;
		if(dist > maxDist)
			correction = -away * (dist - maxDist);
		else if(dist < minDist)
			correction = away * (minDist - dist);

		veloToGo += correction;
		rg.velocity = cVelo += correction;
	}

	/// <summary>
	/// Within maxDist of the main goo a goo is in the swarm: its time out of the swarm starts again,
	/// and a lost goo is controllable again, happy to be back. Out of reach for longer than
	/// gooComeInDuration it is lost.
	/// </summary>
	void CheckDistanceToSwarm(float dist)
	{
		GooControls controls = GetComponent<GooControls>();

		if(dist <= maxDist)
		{
			if(controls.state == GooControls.GooState.inControlable && gooHappyAgainInSwarm != null && gooHappyAgainInSwarm.Length > 0)
				AudioSource.PlayClipAtPoint(gooHappyAgainInSwarm[Random.Range(0, gooHappyAgainInSwarm.Length)], tr.position);

			controls.state = GooControls.GooState.controlable;
			outOfSwarmGooDiesTimer = 0;
		}
		else if(outOfSwarmGooDiesTimer > gooComeInDuration)
			controls.state = GooControls.GooState.inControlable;
	}

	/// <summary>
	/// With planto on only the main goo falls; the others float with the swarm.
	/// </summary>
	void EnsureRightGravity(Vector3 veloToGo)
	{
		rg.useGravity = thisIsMainGoo || !optimizationsOperationsData.planto.on;
	}

	/// <summary>
	/// The goo is dead: it leaves the swarm (a dead main goo hands the lead on first), counts as lost,
	/// shows its death and is removed.
	/// </summary>
	public void GooIsDead(GooDiesOccasion occasion)
	{
		if(dying)
			return;
		dying = true;

		GetComponent<GooControls>().state = GooControls.GooState.dead;
		system.swarm.gooObjects.Remove(gameObject);
		if(thisIsMainGoo)
			ScriptPlayer.Controls.ChooseMainGoo(rg.velocity, rg.velocity);

		IngamePoints.overallGoosLost++;
		IngamePoints.goosLostThisRun++;
		IngamePoints.goosLostDependingOnCheckpoints++;
		system.ingamePoints.DecreaseGooCount(1);
		DestroyLater(false);
		system.ingamePoints.ShowDeath(occasion, tr.position, tr.rotation, rg.velocity);
	}

	/// <summary>
	/// Removes the goo at the end of the frame; a killed goo (true) dies first.
	/// </summary>
	public void DestroyLater(bool killed)
	{
		if(killed)
			GooIsDead(GooDiesOccasion.gotSpiked);
		else
			Destroy(gameObject);
	}

	/// <summary>
	/// Takes the goo off whatever it hangs on and removes it at the end of the frame.
	/// </summary>
	public void DetachAndDestroy()
	{
		attachedTo = null;
		transform.parent = null;
		Destroy(gameObject);
	}

	/// <summary>
	/// While a tutorial is shown the goo stops and turns to the camera that shows it.
	/// </summary>
	public void PointToTutorialObject()
	{
		rg.velocity = Vector3.zero;
		tr.LookAt(Camera.main.transform);
	}

	void StopHit()
	{
		hit = false;
	}

	/// <summary>
	/// An obstacle flings the goo out of the swarm: up and back the way it came, out of control for
	/// the hit's duration.
	/// </summary>
	IEnumerator FlingOut()
	{
		hit = true;
		rg.velocity = (Vector3.up - rg.velocity.normalized).normalized * optimizationsOperationsData.effects.flingOutVelocity;

		yield return new WaitForSeconds(optimizationsOperationsData.effects.hitDuration);
		hit = false;
	}

	/// <summary>
	/// An obstacle flips the goo up: it springs up, turning over.
	/// </summary>
	IEnumerator FlipUpBehaviour()
	{
		hit = true;
		rg.velocity = new Vector3(rg.velocity.x, optimizationsOperationsData.effects.flipUpVelocity, rg.velocity.z);
		rg.angularVelocity = Vector3.forward * optimizationsOperationsData.effects.flipUpVelocity;

		yield return new WaitForSeconds(optimizationsOperationsData.effects.hitDuration);
		hit = false;
	}

	/// <summary>
	/// After a change of the main goo, a goo out of the new main goo's reach is lost.
	/// </summary>
	IEnumerator MarkLostGoo()
	{
		yield return new WaitForFixedUpdate();

		if(Vector3.Distance(tr.position, mainGooTr.position) > maxDist)
			GetComponent<GooControls>().state = GooControls.GooState.inControlable;
	}

	/// <summary>
	/// A goo that lands after too long out of the swarm does not survive the fall, unless it is back
	/// in the swarm by the next physics step.
	/// </summary>
	IEnumerator GoosAreDead()
	{
		yield return new WaitForFixedUpdate();

		if(outOfSwarmGooDiesTimer > 2.5f)
			GooIsDead(GooDiesOccasion.deepFall);
	}

	/// <summary>
	/// A goo that sticks on something out of the swarm is shaken loose to the right.
	/// </summary>
	IEnumerator DizzleRight(int force)
	{
		yield return new WaitForFixedUpdate();
		rg.AddForce(Vector3.right * force, ForceMode.Acceleration);
	}

	/// <summary>
	/// A goo that comes off a wall falls faster until it lands again.
	/// </summary>
	IEnumerator FallFromWallObject()
	{
		if(weJustFall)
			yield break;

		weJustFall = true;
		while(weJustFall)
		{
			rg.AddForce(Physics.gravity * optimizationsOperationsData.rests.fallFromWallGravity, ForceMode.Acceleration);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// The main goo that lands from a jump is held on the ground for a few physics steps; the landing
	/// sounds and sparkles.
	/// </summary>
	IEnumerator ForceDownAfterJump()
	{
		jumping = false;
		ps_landing.particleSystem.Play();
		if(gooLands)
			AudioSource.PlayClipAtPoint(gooLands, tr.position);

		for(int i = 0; i < 5; i++)
		{
			if(rg.velocity.y > 0)
				rg.velocity = new Vector3(rg.velocity.x, 0, rg.velocity.z);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// A goo that leaves a surface is no longer hit, from the next physics step on.
	/// </summary>
	IEnumerator ResetHit()
	{
		yield return new WaitForFixedUpdate();
		hit = false;
	}

	/// <summary>
	/// Widens (true) or resets (false) the goo's least distance to the main goo, from the next
	/// physics step on.
	/// </summary>
	IEnumerator SetMinDistTo(bool increase)
	{
		yield return new WaitForFixedUpdate();
		minDist = increase ? minDistStart + minDistIncreasement : minDistStart;
	}

	/// <summary>
	/// Lengthens (true) or resets (false) the frames before the goo keeps its distance.
	/// </summary>
	IEnumerator SetMinFrameDistanceTo(bool increase)
	{
		yield return new WaitForFixedUpdate();
		minFrameCountForDistance = increase ? minFrameCountForDistanceStart + optimizationsOperationsData.effects.framesIncreasementOfDistanceToLetOtherSwarmGosFall : minFrameCountForDistanceStart;
	}
}
