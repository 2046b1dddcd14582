/*
 * Runs each collectible or interactive level object, with its behaviour picked by collectionType.
 * Init must run first, because it sets tr, an and system; it clones the matching goo-needed dot
 * plane for the type, prepares the audio settings and starts the object's animation. StartAllOver
 * puts the object back for a level restart: it reactivates eaten objects, clears flags, resets
 * each type's pose and dots, and stops the coroutines started by name. Pushing runs through
 * DoMoving, which adds force until EndMoving or InstantEndMove charges goosNeededToMove from the
 * system's goo and snaps the object to local height 0.
 */
using UnityEngine;
using System.Collections;

public partial class IngameObjects : MonoBehaviour
{
	private const int maxSwarmPos					= 10;
	
	/// <summary>
	/// Unity saves enum fields by their number, so changing a value here changes the type of every
	/// object already set up with it.
	/// </summary>
	public enum CollectionType
	{
		Grass					=  90 ,
		GrassRare				= 100 ,
		GrassBlossom			= 110 ,
		GrassBlossomRare		= 120 ,
		Moss					= 130 ,
		MossRare				= 140 ,
		
		PlantSmall				=  1  ,
		PlantMedium				=  2  ,
		PlantBig				=  3  ,
		PlantHead				=  4  ,
		
		ShyGrass				= 180 ,
		ShyGrassRare			= 190 ,
		PlantBush				= 200 ,
		BushRare				= 210 ,
        Seed_toPlant			=  11 ,
		PlantGrowSmall			=  12 ,

		PushableObj				=  20 ,
		
	}
	
	/// <summary>
	/// Goo count this object asks for; Init and StartAllOver pass it to the dot plane, and Init
	/// writes it to the pause overlay's food text.
	/// </summary>
	public int goosUneed;
	
	/// <summary>
	/// Cleared to 0 by StartAllOver and ResetGrass; StartAllOver clears it before the grass case
	/// stores it, so the value stored there is 0.
	/// </summary>
	private int points2get;
	
	/// <summary>
	// Sounds
	/// </summary>
	private bool doesObjCollide = false;
    
	/// <summary>
	/// Init calls InitAudio on these settings only while initCheck is false, and StartAllOver plays
	/// the moving sound only when the first frequencyMap entry is 1.
	/// </summary>
	[SerializeField]
	public Sound.BrividorAudioSettings audioSettings;
	public AudioClip[] eatingSound;
	public AudioClip[] plantFallingSound;
	public AudioClip[] lumberSounds;
	public AudioClip[] plantHitGroundSound;
	public AudioClip[] plantSnapSounds;
	public AudioClip[] plantGrowSound;
	public AudioClip seedPlantedMissionSound;
	
	
	public AudioClip[] gooSoundLumber;
	public AudioClip[] gooSoundEatPlantEnd;
	
	public AudioClip[] gooRareSoundEat;
	
	public AudioClip movingObjSound;
	private AudioSource movingAudioSource;

    /// <summary>
    /// Static, so both counters are shared by every IngameObjects instance instead of kept per
    /// object.
    /// </summary>
    private static int checkRareGooSound = 0;
    public static int playRareGooSound = 0;


	
	/// <summary>
	/// Variables for different Types
	/// </summary>
	public CollectionType collectionType = CollectionType.Grass;
	
	public Transform plantRootToEat;
	public Transform plantHeadToEat;
	
	/// <summary>
	/// Init replaces whatever is set here with a new AnimationOffset; StartAllOver reads the start
	/// pose from the AnimationOffset component on the GameObject, not from this field.
	/// </summary>
	public AnimationOffset ao;
	public string plantFallAnimationName = "";
	
	public float plantLumberSpeed = 1;
	public float plantFallSpeed = 1;
	public float plantEatSpeed = 1;
	public float plantEndSpeed = 1;
	
	public ParticleSystem lumberParticles;		// Grass + plant
	public ParticleSystem eatingParticles;		// /Grass + plant
	
	public ParticleSystem grasslikeParticles;
	public ParticleSystem grasslikeParticlesGrow;
	
	/// <summary>
	/// Hitting
	/// </summary>
	
	private bool hit = false;
	
	/// <summary>
	/// Cached in Init; StartAllOver, EndMoving, InstantEndMove and ForAnalytics read it, so they
	/// need Init to have run.
	/// </summary>
	internal Transform tr;	
	private Animation an;
	
	/// <summary>
	/// When true, StartAllOver reactivates the GameObject and resets its eaten debris before
	/// clearing it.
	/// </summary>
	private bool objectEaten = false;	
	private int thisNumberInStruct;
	
	/// <summary>
	/// Other Objects
	/// </summary>
	public bool grassEatenAtBeginning;
	
	private SystemInit system;	
	private IngameNeededDotPlane neededGooPlaneViz;
	private IngameNeededDotPlane neededGooPlaneVizForBush;
	
	private IngameObjects core;	
	
	private float gooSpeed;
	
	public Material growingPlantCutoffMat;
	
	/// <summary>
	/// StartAllOver hands this back to SetGowingPlantToEatenToStartAllOver for PlantGrowSmall, so a
	/// restart repeats the grown or hidden state last set.
	/// </summary>
	private bool growingPlantCheckPointStatus = false;
	
	
	////// Movable Objects
	public bool isMovable = false;
	private bool movableObject = false;
	/// <summary>
	/// Set when a push starts the DoMoving coroutine, so repeated DoMoving calls start it only
	/// once; ReEnablePushing clears it.
	/// </summary>
	private bool currentlyPushing = false;
	
	public float basicPushForce = 25;
	public float basicRotateForce = 750;
	
	/// <summary>
	/// Subtracted from system.currentGooAmount when a push ends through EndMoving or
	/// InstantEndMove.
	/// </summary>
	public int goosNeededToMove;
	
	private Quaternion movingStartRot;
	
	/// <summary>
	/// endMass is put on the rigidbody when a push ends, by both EndMoving and InstantEndMove.
	/// </summary>
	public float startMass = 10;
	public float endMass = 50;
	/// <summary>
	/// EndMoving sets the rigidbody's drag to startDrag and InstantEndMove to endDrag; higher drag
	/// slows the body faster.
	/// </summary>
	private float startDrag = 50f;
	private float endDrag = 1f;
	
	public float movingOffset = 30;
	
	public Transform[] positionsForMovingObject;
	
	int nrForSwarmStruct = 0;
	
	
	
	
	/// <summary>
	/// Init
	/// </summary>
	public void Init(SystemInit sys)
	{	
		// Each branch below chooses by collectionType which dot-plane prefab to clone at the
		// origin and hands it goosUneed and tr; the plant sizes, PlantGrowSmall and PushableObj
		// get no plane, so later neededGooPlaneViz checks skip them.
		tr = transform;
		
		system = sys;	
		an = animation;
		
		
		ao = new AnimationOffset();
		// animation.name is the GameObject's name, since a component's name is its object's name.
		ao.SetAnimation(animation.name);
			
		if (collectionType == CollectionType.Grass || collectionType == CollectionType.GrassRare || collectionType == CollectionType.Moss ||collectionType == CollectionType.MossRare || collectionType == CollectionType.GrassBlossom || collectionType == CollectionType.GrassBlossomRare)
		{	

			GameObject _go = (GameObject) Instantiate(system.static_grassNeededDotPlaneViz.gameObject, Vector3.zero, system.static_grassNeededDotPlaneViz.transform.rotation);	
			
			neededGooPlaneViz = _go.GetComponent<IngameNeededDotPlane>();
			neededGooPlaneViz.Init(system, goosUneed, tr);
			
			if (audioSettings != null && audioSettings.initCheck == false)
            {
                audioSettings.InitAudio(system);
            }
		}
		else if (collectionType == CollectionType.ShyGrass || collectionType == CollectionType.ShyGrassRare)
		{
			// ClampForever holds the last frame once the clip ends; time 0 and Stop leave the shy
			// grass resting in its start pose.
			an.wrapMode = WrapMode.ClampForever;
            an["shyness"].time = 0;
			// The integer Random.Range excludes its maximum, so the yaw is a whole number from 0
			// to 358 degrees.
			tr.rotation = Quaternion.Euler(0,Random.Range(0,359),0);
            an.Stop();
			
			GameObject _go = (GameObject) Instantiate(system.static_grassNeededDotPlaneViz.gameObject, Vector3.zero, system.static_grassNeededDotPlaneViz.transform.rotation);		
			neededGooPlaneViz = _go.GetComponent<IngameNeededDotPlane>();
			neededGooPlaneViz.Init(system, goosUneed, tr);
			
			if (audioSettings != null && audioSettings.initCheck == false)
            {
                audioSettings.InitAudio(system);
            }
		}
		else if (collectionType == CollectionType.PlantBush || collectionType == CollectionType.BushRare)
		{
			GameObject _go = (GameObject) Instantiate(system.static_plantNeededDotPlaneViz.gameObject, Vector3.zero,  system.static_plantNeededDotPlaneViz.transform.rotation);		
			neededGooPlaneViz = _go.GetComponent<IngameNeededDotPlane>();
			neededGooPlaneViz.Init(system, goosUneed, tr);
		}
		else if (collectionType == CollectionType.PlantSmall || collectionType == CollectionType.PlantMedium || collectionType == CollectionType.PlantBig)
		{
			// Plants of these three sizes get audio but no dot plane, so neededGooPlaneViz stays
			// null and StartAllOver skips OneDot for them.
			if(audioSettings != null && audioSettings.initCheck == false)
            {
                audioSettings.InitAudio(system);
			}
		}
		else if (collectionType == CollectionType.PlantHead)
		{
			if(audioSettings != null && audioSettings.initCheck == false)
            {
                audioSettings.InitAudio(system);
			}
			
			GameObject _go = (GameObject) Instantiate(system.static_eatingMedallionNeededDotPlaneViz.gameObject, Vector3.zero, system.static_eatingMedallionNeededDotPlaneViz.gameObject.transform.rotation);	
			
			neededGooPlaneViz = _go.GetComponent<IngameNeededDotPlane>();
			neededGooPlaneViz.Init(system, goosUneed, tr);
		}
		else if (collectionType == CollectionType.Seed_toPlant || collectionType == CollectionType.PlantGrowSmall)
		{
			// Only a seed gets a dot plane; PlantGrowSmall gets none here.
			if (collectionType == CollectionType.Seed_toPlant)
			{
				GameObject _go = (GameObject) Instantiate(system.static_plantNeededDotPlaneViz.gameObject, Vector3.zero,  system.static_plantNeededDotPlaneViz.transform.rotation);	
				
				neededGooPlaneViz = _go.GetComponent<IngameNeededDotPlane>();
				neededGooPlaneViz.Init(system, goosUneed, tr);
			}
		}
		else if (collectionType == CollectionType.PushableObj)
		{
			/// Att! Pushable object can be geometry as well, so the animation is not long enough sometimes //
			if (an.isPlaying && system.isLevelBetween == false)
			{
				// Set only when the animation is already playing at Init and system.isLevelBetween
				// is false.
				movableObject = true;
			}
		}
		
		
		/// Animation
		if (ao != null) an.Play();
		
		
		/// Settings / Overrite values ///
		if(IngamePauseScript.instance != null)
		{
			// Each Init writes its own goosUneed here, so every later Init replaces the text; a
			// PlantGrowSmall then writes 2 over its own value.
			IngamePauseScript.instance.SetOverlayFoodText(goosUneed);
		}
		
		if(collectionType == CollectionType.PlantGrowSmall)
		{
			if(IngamePauseScript.instance != null) IngamePauseScript.instance.SetOverlayFoodText(2);
		}
	}
	
	/// <summary>
	/// Shy grass stays active with its animation stopped; every other type is deactivated, which in
	/// Unity also stops the coroutines running on it.
	/// </summary>
	private void DisableObject()
	{
		if (collectionType == CollectionType.ShyGrass || collectionType == CollectionType.ShyGrassRare)
			an.Stop();
		else
			gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Startall over!
	/// </summary>
	public void StartAllOver()
	{
		// Reactivated first because GetComponentInChildren skips components on inactive objects by
		// default, so the debris would not be found otherwise.
		if (objectEaten == true) gameObject.SetActive(true);
		// the debris of the eaten object goes
		EatenDebris debris = GetComponentInChildren<EatenDebris>();
		if (objectEaten && debris != null) debris.StartAllOver();
		// Puts a pushed object back at the start pose stored in its AnimationOffset component.
		if (isMovable)
		{
			AnimationOffset _ao = gameObject.GetComponent<AnimationOffset>();
			if(_ao != null)
			{
				tr.localPosition = _ao.objectStartPos;
				tr.localRotation = _ao.objectStartRot;
			}
		}
		
		if(neededGooPlaneVizForBush != null) { neededGooPlaneVizForBush.gameObject.SetActive(true); }
		objectEaten = false;
		hit = false;
		points2get = 0;
		
		switch (collectionType)
		{
			case CollectionType.ShyGrass:
			case CollectionType.ShyGrassRare:
				// DisableObject only stops the animation here; the Play, Rewind and Sample calls
				// then pose the clip at its first frame before it stops again.
				DisableObject();
				an.Play(); an.Rewind();an.Sample();
                an.Blend("shyness x", 0);
                an["shyness x"].time = 0;
                an.Play(); an.Stop();
				break;
			
			case CollectionType.PlantHead:
			{
				// A new delegate for the same method on this instance equals the subscribed one,
				// so this removes it; removing one never added does nothing.
				IngameHUD.HitPlantHead -= new IngameHUD.MyEvent(PointsChange);
				
				if (neededGooPlaneViz)
				neededGooPlaneViz.OneDot(goosUneed);
				
				if(collectionType == CollectionType.PlantHead && IngamePauseScript.instance != null)
					IngamePauseScript.instance.SetOverlayFoodText(goosUneed);
				
				break;
			}
				
			case CollectionType.PlantSmall:
			case CollectionType.PlantMedium:
			case CollectionType.PlantBig:
			case CollectionType.PlantBush:
			case CollectionType.BushRare:
			{
				DisableObject();
				
				if (neededGooPlaneViz)
				neededGooPlaneViz.OneDot(goosUneed);
				
				break;
			}
				
			case CollectionType.Grass:
			case CollectionType.GrassBlossom:
			case CollectionType.GrassRare:
			case CollectionType.GrassBlossomRare:
			case CollectionType.Moss:
			case CollectionType.MossRare:
			{
				DisableObject();
				
				if (neededGooPlaneViz)
				neededGooPlaneViz.OneDot(goosUneed);
				
				if (grassEatenAtBeginning)
				{
					// points2get is 0 here, and the int cast drops the fraction of z toward zero,
					// so 12.7 gives 12 and -3.4 gives -3.
					storedPoints.instance.UpdatePointsInArray(points2get, (int) tr.localPosition.z, thisNumberInStruct);
				}
				
				break;
			}
			
			case CollectionType.Seed_toPlant:
			{
				IngameHUD.HitPlantHead -= new IngameHUD.MyEvent(PointsChange);
				
				if (neededGooPlaneViz)
				neededGooPlaneViz.OneDot(goosUneed);
				break;
			}
			
			case CollectionType.PlantGrowSmall:
			case CollectionType.PushableObj:
			{
				// Init gives neither type a dot plane, so the null check guards OneDot here.
				if (neededGooPlaneViz)
				neededGooPlaneViz.OneDot(goosUneed);
				break;
			}
		}
		
		// Stop Coroutins, they were interrupted
		lumberParticles.Stop();
		// StopCoroutine with a string only stops coroutines started with StartCoroutine and the
		// same string, so these names must match how they were started.
		StopCoroutine("Lumbering");
		StopCoroutine("Eating");
		StopCoroutine("EnergyRise");
		
		StopCoroutine("IsMovable");
		StopCoroutine("IsMovableReact");
		StopCoroutine("IsMovableReachConnectors");

		if (movingAudioSource != null && movingAudioSource.isPlaying) movingAudioSource.Stop();
		
		
		// Plant grow small
		if (collectionType == CollectionType.PlantGrowSmall)
		{
			SetGowingPlantToEatenToStartAllOver (growingPlantCheckPointStatus);
		}
		
        // Play audio
        if (IngameAudio.instance != null && IngameAudio.ObjectSoundOn == true && audioSettings != null && audioSettings.frequencyMap != null && audioSettings.frequencyMap[0] == 1)
        {
            if (movingAudioSource != null)
            {
                movingAudioSource.Stop();
            }
            IngameAudio.instance.GenericSoundOnSource(movingObjSound, false, core, 0.8f, 0.8f, 0.85f, 1, 5);
        }
	}
	/// <summary>
	/// Builds a label such as Obj from Mainlevel3 X=4 Z=-2 Y=0 collectionType='Grass'; position
	/// parts are cast to int, and a main level's index follows Mainlevel with no space.
	/// </summary>
	private void ForAnalytics()
	{
		
		string s = gameObject.name;
		if(system.levelSettings.isMainLevel) {
			s += " from Mainlevel";
			s += Application.loadedLevel;
		}else{
			if(system.levelSettings.levelName != null)
			s +=" from " + system.levelSettings.levelName ;
		}
		
		int x = (int) tr.position.x;
		int y = (int) tr.position.y;
		
		int z = (int) tr.position.z;
		s += " X=" + x + " Z=" + z;
		s += " Y=" + y +" collectionType='" + collectionType +"'";
	}
	
	/// <summary>
	/// Clears only the three state fields; unlike StartAllOver it neither reactivates the object
	/// nor resets its dots, sounds or coroutines.
	/// </summary>
	public void ResetGrass()
	{
		objectEaten = false;
		hit = false;
		points2get = 0;
		
		
		
	}
	
	/// <summary>
	/// Forwards to the HUD's energy display and logs an error when the system has no HUD.
	/// </summary>
	private void ShowEnergy(int _energyCount, float _randomPos, Vector3 _pos)
	{
		if (system.IngameHUD != null)
		{
			system.IngameHUD.ShowEnergyPointScaleThing(_energyCount, _randomPos, _pos);
		}
		else
			Debug.LogError("No IngameHUD!"); 
	}
	
	
	
	
	
	
	
	
	/// <summary>
	/// Plant the plant!
	/// </summary>
	/// <param name="plantToGrow"></param>
	public void PlantedSeed(GameObject plantToGrow)
	{
		// A null plantToGrow skips the coroutine, but the seed is still disabled.
		if (plantToGrow != null)
		{
			StartCoroutine("PlantToGrow", plantToGrow);
		}
		
		DisableObject();
	}
	
	
	public void StartGrowPlant()
	{
		// Activated first, as Unity cannot start a coroutine on an inactive GameObject.
		gameObject.SetActive(true);
		StartCoroutine("GrowingPlant");
	}
	public void SetGowingPlantToEatenToStartAllOver(bool _growingPlantCheckPointStatus)
	{
		growingPlantCheckPointStatus = _growingPlantCheckPointStatus;
		// True replays the growth from a tenth of full scale through the HUD's GrowPlant
		// coroutine, drops the head-hit subscription and resets the dots; false hides the plant.
		if (_growingPlantCheckPointStatus)
		{
			// Animation;
			an["flower_grow"].normalizedTime = -1;
			an.Play();
			// End Animation
			tr.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			StartCoroutine(system.IngameHUD.GrowPlant(tr));
			IngameHUD.HitPlantHead -= new IngameHUD.MyEvent(PointsChange);
			if (neededGooPlaneViz)
				neededGooPlaneViz.OneDot(goosUneed);
		}
		else
			DisableObject();
	}
	
	/// <summary>
	/// Make Objects Moveable
	/// </summary>
	public void DoMoving(Vector3 worldPos)
	{
		///  Only pushable once! After i end moving, the dude cant push the object ///
		if (isMovable == false)
		{
			// Zeroing y keeps the push flat. For worldPos (1, 0, 2) the force is (25, 0, 50) at
			// the object's position and the torque is (750, 0, 1500).
			worldPos.y = 0;
			gameObject.rigidbody.AddForceAtPosition(worldPos * basicPushForce, tr.position, ForceMode.Force);
			gameObject.rigidbody.AddTorque(worldPos * basicRotateForce, ForceMode.Force);
			// currentlyPushing keeps this coroutine from starting again on every call during one
			// push.
			if (currentlyPushing == false){				
				currentlyPushing = true;
				StartCoroutine("DoMoving");
			}
		}
	}
	public void EndMoving()
	{
		// Once isMovable is set the push is finished, so a second end does nothing.
		if (isMovable == true) return;
		
		StopCoroutine("DoMoving");
		gameObject.GetComponent<Collider>().enabled = false;
		
		system.currentGooAmount -= goosNeededToMove;
		system.IngameHUD.UpdateHUD();
		
		gameObject.rigidbody.mass = endMass;
		gameObject.rigidbody.drag = startDrag;
		
		
		
		tr.localRotation = movingStartRot;
		
		/// Set to current position. No pos saved... so, i dont know where they were ///
		
		plane nearestPlane = core.system.levelSettings.activePlaneTechnology.GetPlane(tr.position, tr.localPosition);
		if (nearestPlane != null)
		{
			nearestPlane.noiseNumber = nearestPlane.PlaneNumber;
		}
		else if (nearestPlane == null)
		{
			Debug.LogWarning("No Plane found to set! IngameObject " + gameObject.name);
		}
		
		// Snaps the object to local height 0 before the EndMoving coroutine gets the flattened
		// world position.
		tr.localPosition = new Vector3 (tr.localPosition.x, 0, tr.localPosition.z);
		
		
		StartCoroutine("EndMoving", new Vector3(tr.position.x, 0, tr.position.z));
	}
	
	/// <summary>
	/// Clears currentlyPushing so the next DoMoving call starts the coroutine afresh.
	/// </summary>
	private void ReEnablePushing()
	{
		if (currentlyPushing) {
			StopCoroutine("DoMoving");
			
			currentlyPushing = false;
		}
	}
	
	public void ReachToMove()
	{
		ReachToMove (10f, 3f);
	}
	public void LeftToMove()
	{
		LeftToMove (10f, 3f);
	}
	public void InstantEndMove()
	{
		// Ends a push at once: besides the goo charge and the snap to local height 0, it sets
		// isMovable, which makes later DoMoving and EndMoving calls return without acting.
		ReEnablePushing();
		
		system.currentGooAmount -= goosNeededToMove;
		system.IngameHUD.UpdateHUD();
		
		tr.localRotation = movingStartRot;
		tr.localPosition = new Vector3 (tr.localPosition.x, 0, tr.localPosition.z);
		
		isMovable = true;
		rigidbody.mass = endMass;
		rigidbody.drag = endDrag;
		
		gameObject.collider.enabled = false;
	}
	
	
	/// <summary>
	/// Appends position at the count held in intRef[0]; when the count reaches nrForStruct, the
	/// filled slots are zeroed and the count goes back to 0. With nrForStruct 3, slots 0, 1 and 2
	/// fill, then all three clear. nrForStruct must be from 1 to structRef's length, or the index
	/// runs past the array.
	/// </summary>
	private void AddPositionToStruct(ref Vector3[] structRef, ref int[] intRef, Vector3 position, int nrForStruct)
	{
		// A null counter is replaced, through ref, by a new one-element array holding 0.
		if(intRef == null) {
			intRef = new int[1];
			Debug.LogWarning("Sucked! " + intRef);
		}
		structRef[intRef[0]] = position;
		intRef[0]++;
		
		if (nrForStruct == intRef[0])
		{
			for (int i = 0; i < intRef[0]; i++)
			{
				structRef[i] = Vector3.zero;
			}
			intRef[0] = 0;
		}
	}
}
