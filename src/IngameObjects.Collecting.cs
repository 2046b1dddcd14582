using UnityEngine;
using System.Collections;

/// <summary>
/// The other part of IngameObjects: a goo part (tag gooPartA) entering the object's trigger eats
/// it (a plant lumbers and falls first) when the swarm has the goos it needs; at plant heads,
/// seeds and grown plants the HUD's goo count decides; the swarm pushes a movable object until
/// it reaches a connector or has gone movingOffset.
/// </summary>
public partial class IngameObjects
{
	public Transform endPointTr;		// seed pad grass: where it lands
	public Transform explosionTr;		// seed pad grass: where it bursts to first
	Vector3 gooDir;						// the direction of the goo that came in

	void Awake()
	{
		tr = transform;
		core = this;
		an = animation;
		movingStartRot = tr.localRotation;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag != "gooPartA" || system == null || hit || objectEaten)
			return;

		Vector3 gooVelocity = col.attachedRigidbody != null ? col.attachedRigidbody.velocity : Vector3.zero;
		gooSpeed = gooVelocity.magnitude;
		gooDir = gooVelocity.normalized;

		switch (collectionType)
		{
			case CollectionType.PushableObj:
				break;

			case CollectionType.PlantHead:
			case CollectionType.Seed_toPlant:
			case CollectionType.PlantGrowSmall:
				IngameHUD.HitPlantHead -= new IngameHUD.MyEvent(PointsChange);
				IngameHUD.HitPlantHead += new IngameHUD.MyEvent(PointsChange);
				PointsChange();
				break;

			case CollectionType.PlantSmall:
			case CollectionType.PlantMedium:
			case CollectionType.PlantBig:
				if (system.currentGooAmount < goosUneed) return;
				hit = true;
				StartCoroutine("Lumbering");
				break;

			default:
				if (system.currentGooAmount < goosUneed) return;
				hit = true;
				StartCoroutine("Eating");
				break;
		}
	}

	/// <summary>
	/// The goo count changed while the swarm is at the plant: the dots show the goos still
	/// missing, and with enough goos the seed is planted or the plant eaten.
	/// </summary>
	void PointsChange()
	{
		if (hit || objectEaten) return;

		int missing = goosUneed - system.currentGooAmount;
		if (neededGooPlaneViz)
			neededGooPlaneViz.OneDot(missing);
		if (missing > 0) return;

		IngameHUD.HitPlantHead -= new IngameHUD.MyEvent(PointsChange);
		hit = true;

		if (collectionType == CollectionType.Seed_toPlant)
		{
			GameObject plant = null;
			foreach (IngameObjects igo in GetComponentsInChildren<IngameObjects>(true))
				if (igo.collectionType == CollectionType.PlantGrowSmall) plant = igo.gameObject;
			PlantedSeed(plant);
		}
		else
			StartCoroutine("Eating");
	}

	void PlayRandomSound(AudioClip[] clips)
	{
		if (clips == null || clips.Length == 0 || audioSettings == null || system.soundScript == null) return;
		system.soundScript.PlaySoundAtPos(clips[Random.Range(0, clips.Length)], tr.position, audioSettings);
	}

	/// <summary>
	/// A plant sways under the swarm, snaps and falls over, then is eaten.
	/// </summary>
	IEnumerator Lumbering()
	{
		PlayRandomSound(lumberSounds);
		PlayRandomSound(gooSoundLumber);
		if (lumberParticles != null) lumberParticles.Play();

		if (an != null && plantFallAnimationName != "" && an[plantFallAnimationName] != null)
		{
			an[plantFallAnimationName].speed = plantLumberSpeed;
			an.Play(plantFallAnimationName);
		}
		yield return new WaitForSeconds(1.0f / plantLumberSpeed);

		PlayRandomSound(plantSnapSounds);
		PlayRandomSound(plantFallingSound);

		// The plant falls away from the root, in the swarm's direction.
		Transform fallTr = plantRootToEat != null ? plantRootToEat : tr;
		Quaternion upRot = fallTr.rotation;
		Quaternion downRot = Quaternion.AngleAxis(90, Vector3.right) * upRot;
		float fall01 = 0;
		while (fall01 < 1)
		{
			fall01 = Mathf.Clamp01(fall01 + Time.deltaTime * plantFallSpeed);
			fallTr.rotation = Quaternion.Slerp(upRot, downRot, fall01 * fall01);
			yield return null;
		}

		PlayRandomSound(plantHitGroundSound);
		if (lumberParticles != null) lumberParticles.Stop();
		fallTr.rotation = upRot;

		StartCoroutine("Eating");
	}

	/// <summary>
	/// The swarm eats the object: eating effects for 1/plantEatSpeed seconds, the energy rises,
	/// then the object is gone until the level starts over.
	/// </summary>
	IEnumerator Eating()
	{
		// what is eaten leaves debris, thrown by the goo that came in at its speed
		EatenDebris debris = GetComponentInChildren<EatenDebris>();
		if (debris != null) debris.Play(Mathf.Clamp01(gooSpeed / ScriptPlayer.Controls.maxInputVelocity), gooDir);
		if (eatingParticles != null) eatingParticles.Play();
		if (grasslikeParticles != null) grasslikeParticles.Play();

		checkRareGooSound ++;
		if (playRareGooSound > 0 && checkRareGooSound >= playRareGooSound)
		{
			checkRareGooSound = 0;
			PlayRandomSound(gooRareSoundEat);
		}
		else
			PlayRandomSound(eatingSound);

		yield return new WaitForSeconds(1.0f / plantEatSpeed);

		PlayRandomSound(gooSoundEatPlantEnd);
		yield return StartCoroutine("EnergyRise");

		yield return new WaitForSeconds(1.0f / plantEndSpeed);

		objectEaten = true;
		if (neededGooPlaneViz)
			neededGooPlaneViz.OneDot(0);
		if (eatingParticles != null) eatingParticles.Stop();
		DisableObject();
	}

	/// <summary>
	/// The object's points rise as energy over it, to the HUD's energy.
	/// </summary>
	IEnumerator EnergyRise()
	{
		points2get = PointsOfType();
		ShowEnergy(points2get, Random.value, tr.position + Vector3.up);
		yield return new WaitForSeconds(0.5f);
	}

	int PointsOfType()
	{
		switch (collectionType)
		{
			case CollectionType.Grass:				return Constants.IngameVar.constPointsGrass;
			case CollectionType.GrassRare:			return Constants.IngameVar.constPointsGrassRare;
			case CollectionType.GrassBlossom:		return Constants.IngameVar.constPointsGrassBlossom;
			case CollectionType.GrassBlossomRare:	return Constants.IngameVar.constPointsGrassBlossomRare;
			case CollectionType.Moss:				return Constants.IngameVar.constPointsMoss;
			case CollectionType.MossRare:			return Constants.IngameVar.constPointsMossRare;
			case CollectionType.PlantSmall:
			case CollectionType.PlantGrowSmall:		return Constants.IngameVar.constPointsPlantSmall;
			case CollectionType.PlantMedium:		return Constants.IngameVar.constPointsPlantMedium;
			case CollectionType.PlantBig:
			case CollectionType.PlantHead:			return Constants.IngameVar.constPointsPlantBig;
			case CollectionType.ShyGrass:			return Constants.IngameVar.constPointsShyGrass;
			case CollectionType.ShyGrassRare:		return Constants.IngameVar.constPointsShyGrassRare;
			case CollectionType.PlantBush:			return Constants.IngameVar.constPointsPlantBush;
			case CollectionType.BushRare:			return Constants.IngameVar.constPointsPlantBushRare;
		}
		return 0;
	}

	/// <summary>
	/// The seed is planted: its plant stays where it is and grows.
	/// </summary>
	IEnumerator PlantToGrow(GameObject plantToGrow)
	{
		if (audioSettings != null && seedPlantedMissionSound != null && system.soundScript != null)
			system.soundScript.PlaySoundAtPos(seedPlantedMissionSound, tr.position, audioSettings);

		plantToGrow.transform.parent = tr.parent;
		IngameObjects plant = plantToGrow.GetComponent<IngameObjects>();
		if (plant != null)
			plant.StartGrowPlant();
		else
			plantToGrow.SetActive(true);
		yield break;
	}

	/// <summary>
	/// The planted plant grows from a tenth of its size; grown, it can be eaten.
	/// </summary>
	IEnumerator GrowingPlant()
	{
		hit = false;
		objectEaten = false;
		PlayRandomSound(plantGrowSound);
		if (grasslikeParticlesGrow != null) grasslikeParticlesGrow.Play();

		if (an != null && an["flower_grow"] != null)
		{
			an["flower_grow"].normalizedTime = 0;
			an.Play("flower_grow");
		}

		Vector3 grownScale = tr.localScale;
		tr.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		if (system.IngameHUD != null)
			yield return StartCoroutine(system.IngameHUD.GrowPlant(tr));
		tr.localScale = grownScale;

		growingPlantCheckPointStatus = true;
	}

	/// <summary>
	/// Rounds of pushing: the moving sound runs and the connectors are watched until the object
	/// comes to rest.
	/// </summary>
	IEnumerator DoMoving()
	{
		if (IngameAudio.instance != null && IngameAudio.ObjectSoundOn)
			movingAudioSource = IngameAudio.instance.GenericSoundOnSource(movingObjSound, true, core, 0.8f, 0.8f, 0.85f, 1, 5);
		StopCoroutine("IsMovableReachConnectors");
		StartCoroutine("IsMovableReachConnectors");

		yield return new WaitForFixedUpdate();
		while (rigidbody.velocity.magnitude > 0.1f)
			yield return new WaitForFixedUpdate();

		if (movingAudioSource != null) movingAudioSource.Stop();
		StopCoroutine("IsMovableReachConnectors");
		currentlyPushing = false;
	}

	/// <summary>
	/// The pushed object settles on its end position and is done.
	/// </summary>
	IEnumerator EndMoving(Vector3 endPos)
	{
		StopCoroutine("IsMovable");
		StopCoroutine("IsMovableReachConnectors");
		if (movingAudioSource != null) movingAudioSource.Stop();
		currentlyPushing = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;

		while ((tr.position - endPos).sqrMagnitude > 0.0001f)
		{
			tr.position = Vector3.MoveTowards(tr.position, endPos, Time.deltaTime * 5);
			yield return null;
		}
		tr.position = endPos;
		isMovable = true;
	}

	/// <summary>
	/// The swarm reached a movable object: it gets light (start mass) at lerpSpeed over
	/// reactTime seconds, and its way is watched.
	/// </summary>
	public void ReachToMove(float lerpSpeed, float reactTime)
	{
		if (isMovable || !movableObject) return;

		StopCoroutine("IsMovableReact");
		StartCoroutine("IsMovableReact", new Vector3(startMass, lerpSpeed, reactTime));
		StopCoroutine("IsMovable");
		StartCoroutine("IsMovable");
	}

	/// <summary>
	/// The swarm left the object: pushing stops and it gets heavy (end mass) again.
	/// </summary>
	public void LeftToMove(float lerpSpeed, float reactTime)
	{
		if (isMovable) return;

		StopCoroutine("IsMovable");
		ReEnablePushing();
		if (movingAudioSource != null) movingAudioSource.Stop();
		StopCoroutine("IsMovableReact");
		StartCoroutine("IsMovableReact", new Vector3(endMass, lerpSpeed, reactTime));
	}

	/// <summary>
	/// Lerps the mass to massSpeedTime.x at speed y for z seconds.
	/// </summary>
	IEnumerator IsMovableReact(Vector3 massSpeedTime)
	{
		Rigidbody rg = rigidbody;
		float time = 0;
		while (time < massSpeedTime.z)
		{
			rg.mass = Mathf.Lerp(rg.mass, massSpeedTime.x, massSpeedTime.y * Time.deltaTime);
			time += Time.deltaTime;
			yield return null;
		}
		rg.mass = massSpeedTime.x;
	}

	/// <summary>
	/// Pushing ends once the object has gone movingOffset from where the swarm reached it.
	/// </summary>
	IEnumerator IsMovable()
	{
		Vector3 startPos = tr.position;
		while (isMovable == false)
		{
			if (Vector3.Distance(startPos, tr.position) > movingOffset)
			{
				EndMoving();
				yield break;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Pushing ends on a connector (positionsForMovingObject) that the object reaches in x and z.
	/// </summary>
	IEnumerator IsMovableReachConnectors()
	{
		while (isMovable == false)
		{
			if (positionsForMovingObject != null)
			{
				foreach (Transform connector in positionsForMovingObject)
				{
					if (connector == null) continue;
					Vector3 diff = connector.position - tr.position;
					diff.y = 0;
					if (diff.magnitude < 1.0f)
					{
						tr.position = new Vector3(connector.position.x, tr.position.y, connector.position.z);
						EndMoving();
						yield break;
					}
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (collectionType == CollectionType.PushableObj && col.gameObject.tag == "gooPartA")
			ReachToMove();
	}

	void OnCollisionStay(Collision col)
	{
		if (collectionType != CollectionType.PushableObj || col.gameObject.tag != "gooPartA" || !movableObject)
			return;
		if (system.currentGooAmount < goosNeededToMove || col.rigidbody == null)
			return;

		DoMoving(col.rigidbody.velocity.normalized);
	}

	void OnCollisionExit(Collision col)
	{
		if (collectionType == CollectionType.PushableObj && col.gameObject.tag == "gooPartA")
			LeftToMove();
	}

	/// <summary>
	/// Removes the object (true) or only hides it until the level starts over (false).
	/// </summary>
	public void DestroyLater(bool destroy)
	{
		StopAllCoroutines();
		if (destroy)
			Destroy(gameObject);
		else
			DisableObject();
	}
}
