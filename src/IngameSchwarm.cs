/*
 * Controls a single swarm goo, which is either the main goo that leads or a follower that stores
 * the main goo's Transform and Rigidbody. Init must run before anything else: it caches rg, builds
 * a hidden child collider and the particle children, copies the sound arrays from somController
 * and sets the rigidbody values. InputVelocity is the per-step motion update: it blends input, the
 * main goo's velocity and behaviour-specific motions, sorts the goo into land, hop or fall with
 * downward raycasts, writes velocity and rotation, reports the main goo's motion to somController
 * and runs the out-of-swarm death timer. The collision callbacks pass contacts on to
 * IngameControls, apply obstacle effects and blend in the velocity of touching objects through
 * velocityLerpValue01. The static plant fields are shared by every goo.
 */
using UnityEngine;
using static Sound;
public partial class IngameSchwarm : MonoBehaviour {


public	GameObject			energyParticles;

#region Variables
#region Setter


/// <summary>
/// _distance is passed by reference to CorrectSpeed in InputVelocity, and the possibly changed
/// value then goes to CheckDistanceToSwarm.
/// </summary>
private float	_distance		= 0;
private float 	minDist			= 0;
private float 	minDistStart	= 0;
private float 	maxDist			= 0;
private float 	minDistIncreasement = 0;
#endregion

private float 	swarmOffset		= 0;
/// <summary>
/// hit is set on landing on a climbable surface and cleared by the StopHit invoke after 0.5 s.
/// While it is set, InputVelocity applies no torque or angular velocity changes.
/// </summary>
bool			hit				= false;
float			hitTimer		= 0;
#region Variables

int 			frames;
/// <summary>
/// The steepness limit, in degrees, that VertexPainting needs to be below before it paints.
/// </summary>
const float 	steepMaxAngle	= 70;

bool			jumping			= false;
bool			hopping			= false;

/// <summary>
/// These plant fields are static, so every goo instance reads and writes the same state.
/// </summary>
public static	bool						collectPlant	= false;
				public static	Transform	collectPlantTr	= null;
				public static	StateOfCollectPlant collectPlantState;
public static	bool						eatPlant		= false;



			bool created;
			bool thisIsMainGoo;
			/// <summary>
			/// SetNewMainGoo sets this flag with a timer of Time.time + 0.01 seconds.
			/// </summary>
			bool thisIsMainGooDelay = false;
			float thisIsMainGooDelayTimer = 0f;
			bool	dying			= false;

			int dizzleForce;
			static float mainGooDistanceLerp;
			bool deadGooCollectable;
			float triggeredJumpTimer;


int updateCount;

float steepAngle = 0f;
Ray steepCalcRay;
RaycastHit steepCalcHit;
Transform previousVertexPaintingTransform;

			SystemInit system;
			Transform mainGooTr;
			Rigidbody mainGooRg;
			IngameGooMovingParticle ps_moving;
			IngameGooStartJumpingParticle ps_jumping;
			IngameGooJumpingTrail tr_jumping;
			IngameGooLandingParticle ps_landing;
			GameObject go;
			Transform tr;
			Rigidbody rg;

public 			float 	jumpingLerpValue01;

public			float	steepLerpValue01;

float jumpForce;

public			float 	jumpUpDecreaseMultiplier = 1;
public			float 	jumpDownDecreaseMultiplier = 1;

bool jumpWasIncreasing;

/// <summary>
/// This timer grows by deltaTime on each InputVelocity call and is reset to 0 while the goo touches
/// an object with controls. Code that wants the goo dead sets it past gooDiesOutOfSwarm.
/// </summary>
float outOfSwarmGooDiesTimer;

bool gooOutOfSwarmCollectable = false;

Mesh vertexMesh;

bool doVertexPaint = false;

#endregion
#endregion


			[SerializeField]
			public BrividorAudioSettings       audioSettings;
			public AudioClip[]	gooHappyAgainInSwarm;
			public AudioClip[]	gooRareSoundRolling;
			int checkRareSoundRolling, playRareSoundRolling;
			public AudioClip[] gooRareSoundJump;
			int checkRareSoundJump, playRareSoundJump;
			public AudioClip[] gooRareSoundJumpEnd;
			int checkRareSoundJumpEnd, playRareSoundJumpEnd;
	public	AudioClip[]	gooJumps;
			public AudioClip[] crippleJump;
	public	AudioClip	gooLands;
	public	AudioClip[] gooStartPushing;
	public	AudioClip[] gooDeadOutSwarm, gooDeadHitByRock, gooDeadFall, gooDeadGotSpiked,gooDeadPoisened;
	public	AudioClip[] gooPoisened;
			public		float	poisenDurationToDie = 5f;
			bool		stillPoisened;
			bool		inited;
			float		maxSpeed;
			int			minFrameCountForDistance, minFrameCountForDistanceStart;
			bool		gooIsToFar1FromPos, gooIsToFar2FromPos;
			int			lineNr;
			float		angle;
			float		minVelo, maxVelo;
			IngameControls.SwarmBehaveEnum thisGooSwarmBehaviour;
/// <summary>
/// When this goo followed a leader other than itself, the old leader is demoted: it is pointed at
/// the new leader, its gravity is set to the opposite of planto.on, and its minDistStart and
/// minFrameCountForDistanceStart are lowered. This goo then follows the new leader and starts
/// MarkLostGoo. The delay flag is set in every case.
/// </summary>
public void SetNewMainGoo(Transform _tr, Rigidbody _rg, int numberOfGooForSwarmPos, Vector3 newSpeedVeloVec)
{
	
	if(mainGooTr != null && mainGooTr != transform)
	{
		mainGooTr.GetComponent<IngameSchwarm>().thisIsMainGoo = false;
		mainGooTr.GetComponent<IngameSchwarm>().mainGooTr = _tr;
		mainGooTr.GetComponent<IngameSchwarm>().mainGooRg = _rg;
		mainGooTr.GetComponent<Rigidbody>().useGravity = !optimizationsOperationsData.planto.on;
		mainGooTr.GetComponent<IngameSchwarm>().minDistStart -= optimizationsOperationsData.effects.goosIncreasementOfDistanceToHelpMainGoo;
		mainGooTr.GetComponent<IngameSchwarm>().minFrameCountForDistanceStart -= optimizationsOperationsData.effects.framesIncreasementOfDistanceToLetOtherSwarmGosFall;
		mainGooRg = _rg;
		mainGooTr = _tr;

		StartCoroutine("MarkLostGoo");

	}
	
	thisIsMainGooDelay = true;
	thisIsMainGooDelayTimer = Time.time + 0.01f;
	
}

public void UpdateSwarmBehaviour(IngameControls.SwarmBehaveEnum behave)
{
}
/// <summary>
/// The leader is always ScriptPlayer.geeChoosen, which must have a Rigidbody. rg comes from Init,
/// so Init must have run before this.
/// </summary>
public void UpdateSwarmValues(int numberOfGooForSwarmPos)
{
	// The goo follows the chosen goo and takes on the swarm's values; the chosen goo leads.
	thisSwarmNr = numberOfGooForSwarmPos;
	mainGooTr = ScriptPlayer.geeChoosen;
	mainGooRg = mainGooTr.GetComponent<Rigidbody>();
	if(mainGooTr == transform) ThisIsMainGoo(rg.velocity); else SetNewSwarmValues(rg.velocity);
}

void ChangeSwarmBehaviourOnOurOwn(IngameControls.SwarmBehaveEnum newBehave)
{
thisGooSwarmBehaviour = newBehave;
}

/// <summary>
/// Sets the flag first, so SetNewSwarmValues sees this goo as the leader.
/// </summary>
public void ThisIsMainGoo(Vector3 newSpeedVeloVec)
{
	thisIsMainGoo = true;


	
	SetNewSwarmValues(newSpeedVeloVec);
}
										float mainGooChangedDistanceToReach, velocityLerpValue;
										bool startMainVeloLerp;


private float speed = 0;

int thisSwarmNr;

Ray ray;
RaycastHit rayHit;
float checkGroundedDistance, checkHoppingDistance, checkFallingDistance;
int layerMask;
CoroutineEnum coroutineStatus;
float ownAgainstMainLerpVal;
public float maxLikeMainLerp;
public float maxAngleForMainVelo;


public	void	InputVelocity(Vector3 newLerpVelocity, float newVelocityLerpValue, bool calcDistanceAfterChange, IngameControls ctrl)
{
    Vector3 cVelo = rg.velocity, mVelo = mainGooRg.velocity;
	
	// The blend factor is clamped to [0, 1], so 1.3 becomes 1 and -0.2 becomes 0.
	if(newVelocityLerpValue > 1) newVelocityLerpValue = 1; else if(newVelocityLerpValue < 0) newVelocityLerpValue = 0;

	Ray ray = new Ray(transform.position, Vector3.down);
	RaycastHit rayHit = new RaycastHit();
	
	float checkGroundedDistance = optimizationsOperationsData.rests.checkGroundedDistance;
	float checkHoppingDistance = optimizationsOperationsData.rests.checkHoppingDistance;
	
	// The ground raycasts only hit colliders on layer 12.
	int layerMask = 1 << 12;			

	int directionCase = 0;


	Vector3 stayStillVelo = Vector3.zero;
	// While the swarm stays still, the main goo's velocity is added as an extra term, so any
	// remaining leader motion still moves the goo.
	if(ctrl.swarmBehaveStatus == IngameControls.SwarmBehaviour2.gooStayStill) 
	{
		stayStillVelo =  mainGooRg.velocity;	//solange die velo nicht 0 ist, kann die motion der herde ueberstuert werden
	}


	Vector3 velocityOutOfSwarmMotion = Vector3.zero;
	if(ctrl.swarmBehaveStatus == IngameControls.SwarmBehaviour2.gooMovesOutOfSwarm ||
	   ctrl.swarmBehaveStatus == IngameControls.SwarmBehaviour2.crowdMovesPathToPath)
	{
		switch(ctrl.thisLineNr)
		{
		case 0:
			velocityOutOfSwarmMotion = mainGooRg.transform.right * optimizationsOperationsData.planto.forwardMoveSpeed * 2;
			break;
			
  		case 1:
			velocityOutOfSwarmMotion = (-mainGooRg.transform.forward + mainGooRg.transform.right * 0.25f) * optimizationsOperationsData.planto.forwardMoveSpeed * 1.2f  * 5;
			break;
			
		case 2:
			velocityOutOfSwarmMotion = (mainGooRg.transform.forward + mainGooRg.transform.right * 0.25f) * optimizationsOperationsData.planto.forwardMoveSpeed * 1.2f  * 5;
			break;
			
		case 3:
			velocityOutOfSwarmMotion = mainGooRg.transform.forward * optimizationsOperationsData.planto.forwardMoveSpeed + mainGooRg.transform.right * optimizationsOperationsData.planto.forwardMoveSpeed * 0.25f * 5;
			break;
		}
	}
	// The input and the main goo's velocity are blended by swarmLerpValue, the extras are added
	// and the total is scaled by 1 - outOfSwarmBarrier. For example, with a lerp of 0.25 and a
	// barrier of 0, the result is 75% input plus 25% leader velocity plus the extras; a barrier of
	// 1 zeroes it.
	Vector3 veloToGo = (newLerpVelocity * (1 - ctrl.swarmLerpValue) + ctrl.swarmLerpValue * mVelo + stayStillVelo + velocityOutOfSwarmMotion) * (1 - ctrl.outOfSwarmBarrier);
	Vector3 veloToAdjust = new Vector3(0,0,0);

		// The shorter grounded ray is tested before the hopping ray. On land the target is
		// projected onto the cross of the leader's velocity and its right axis, and a hop doubles
		// it. A fall is chosen only when y is below 0.05: y is limited to -0.2 at most downward
		// and the leader's velocity is subtracted. For example, y -0.5 becomes -0.2. If no case
		// matches, veloToAdjust stays zero.
		if(Physics.Raycast(ray, out rayHit, checkGroundedDistance,layerMask))
		{
			directionCase = 1; //land
			veloToAdjust = Vector3.Project(veloToGo, Vector3.Cross(mainGooRg.velocity, mainGooRg.transform.right));
		}
		else if(Physics.Raycast(ray, out rayHit, checkHoppingDistance,layerMask))
		{
			directionCase = 2; //hop
			veloToAdjust = (veloToGo + veloToGo);
		}
		else if(veloToGo.y < .05f)
		{
			directionCase = 3; //fall
			veloToGo.y = veloToGo.y < -.2f? -.2f : veloToGo.y;
			veloToAdjust = (veloToGo - mVelo);
			
		}
	
		// CorrectSpeed can change veloToGo, both velocities and _distance by reference before the
		// distance check uses them.
		CorrectSpeed(ref veloToGo, directionCase, ref mVelo, ref cVelo, ref _distance);

		CheckDistanceToSwarm(_distance);




		{

			EnsureRightGravity(veloToGo);
			
			// This clamp changes only veloToGo, which feeds the torque and somController below.
			// rg.velocity is built from veloToAdjust. Followers also get a minimum speed; the main
			// goo is only capped.
			if(veloToGo.magnitude > maxVelo) veloToGo = veloToGo.normalized * maxVelo;
			else if(!thisIsMainGoo && veloToGo.magnitude < minVelo) veloToGo = veloToGo.normalized * minVelo;
			
		}

		velocityLerpValue = newVelocityLerpValue;

		{
			if(!startMainVeloLerp && thisIsMainGoo)
			{
				startMainVeloLerp = true;
			}

			// With a lerp of 0.5, the new velocity is half veloToAdjust and half the old velocity.
			// When no direction case matched, this pulls the velocity toward zero by the lerp
			// fraction.
			rg.velocity = (veloToAdjust*newVelocityLerpValue)+(rg.velocity*(1-velocityLerpValue)) ;
		}




			
			if(thisIsMainGoo && hit == false)
			{

				if(veloToGo == Vector3.zero && distFromRight == 0)
				{
					mainGooRg.angularVelocity = Vector3.zero;
				}
				else
				{
						mainGooRg.AddTorque( new Vector3(0,100 * distFromRight,0));
					// There are three torque regimes. With planto off, or the leader slower than
					// 5, a factor of 0.2 is used. If this goo's own velocity is below 5, the
					// factor is 2. Otherwise a reversed factor of 0.3 is used with extra gravity
					// terms that grow with the leader's angular speed.
					if(optimizationsOperationsData.planto.on == false || mainGooRg.velocity.magnitude < 5)
					mainGooRg.AddTorque(.2f *Vector3.Cross(mainGooRg.transform.up,(20 * veloToGo + Physics.gravity)));
					else if(cVelo.magnitude < 5)
					mainGooRg.AddTorque(2 *Vector3.Cross(mainGooRg.transform.up,(20 * veloToGo + Physics.gravity)));
					else
					mainGooRg.AddTorque(-.3f*Vector3.Cross(mainGooRg.transform.up,(20 * mainGooRg.velocity  + Physics.gravity + (Physics.gravity * 4 + Physics.gravity * 10 * Mathf.Abs(mainGooRg.angularVelocity.magnitude)))));
				}
			}			
		else if(hit == false)
		{
				#region rotation
				
				// A follower spins toward the cross of its up axis and ten times its velocity, so
				// it rolls along its motion; with no velocity the spin eases toward zero.
				if(cVelo.normalized == Vector3.zero)
				{
				rg.angularVelocity = Vector3.Lerp(rg.angularVelocity, Vector3.zero, velocityLerpValue);
				
				}
				else
				{
				rg.angularVelocity = Vector3.Lerp(rg.angularVelocity, Vector3.Cross(rg.transform.up,rg.velocity * 10), velocityLerpValue);
				}
				
				#endregion
		}
		
		if(thisIsMainGoo) 
		{
			system.somController.LerpUpdateVelocity(veloToGo);
	
			updateCount++;
			// The block runs once updateCount exceeds updateRate and then resets the count; with
			// an updateRate of 5 it runs on every sixth call.
			if(updateCount > updateRate)
			{
				// Both perspective values are used as absolute values through the conditional, so
				// a setting of -2 acts as 2.
				float downwardIncreaseEffect = optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveDownside > 0 ? optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveDownside : -optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveDownside;


				float motion;
				float minVeloActiveTmp;
					Vector3 velo = 3 * rg.velocity;

				Vector3 nexVec = Quaternion.Euler(0,system.somController.hipRotation,0) * (velo + Vector3.up * downwardIncreaseEffect);
				float upwardDifference = 0;
				try
				{
				upwardDifference = (velo.y * (optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveUpside > 0 ? optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveUpside : -optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveUpside));
				}
				catch
				{
					Debug.LogError("minVeloPersUp = 0 for thisGooMinVelocityPerspectiveUpside. = DIVIDED BY ZERO");
				}
			// The forward sign of the scaled velocity picks the sign of motion and its x sign
			// picks the setting. For example, (1,0,1) uses Main with positive motion and (-1,0,-1)
			// uses Line1 with negative motion.
			if(velo.normalized.z > 0)
			{
				if(velo.x > 0)
				{
				motion = Vector3.Distance(Vector3.zero,nexVec);
				minVeloActiveTmp = optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveMain;
				}
				else
				{
				motion = Vector3.Distance(Vector3.zero,nexVec);
				minVeloActiveTmp =optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveLine0;
				}

			}
			else
			{
				if(velo.x > 0)
				{
				motion = -Vector3.Distance(Vector3.zero,nexVec);
				minVeloActiveTmp = optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveLine2;
				}
				else
				{
				motion = -Vector3.Distance(Vector3.zero,nexVec);
				minVeloActiveTmp = optimizationsOperationsData.som.thisSwarmMinVelocityPerspectiveLine1;
				}
			}
				system.somController.LerpMovingMinVelocity(minVeloActiveTmp + (upwardDifference + motion));
				updateCount = 0;
			}

		}
		
		

		maxSpeed = newLerpVelocity.magnitude;
		outOfSwarmGooDiesTimer += Time.deltaTime;

		// The order of the rules matters. A young follower (frames < 30) dies once the timer
		// passes gooDiesOutOfSwarm. An older goo only becomes collectable when the inventory is
		// not empty. A goo that is too far away gets its timer pushed past the death threshold, so
		// the first rule can catch it on a later call.
		if(outOfSwarmGooDiesTimer > optimizationsData.getValue.gooDiesOutOfSwarm && frames < 30 && !thisIsMainGoo)
		{
			GooIsDead(IngameSchwarm.GooDiesOccasion.outOfSwarm);
		}
		else if(outOfSwarmGooDiesTimer > optimizationsOperationsData.som.gooDiesWhenRotatedTooMuchOnOwnRight && frames >= 30 &&system.pickleInventory.actualizeShitsHere.Count > 0)
		{
			gooOutOfSwarmCollectable = true;
		}
		else if(distance > optimizationsOperationsData.som.gooDiesWhenItsTooFarAway)
		{
			outOfSwarmGooDiesTimer = optimizationsData.getValue.gooDiesOutOfSwarm + 1;
		}
}

/// <summary>
/// The colour brightens with losses since the checkpoint, for example 10 lost gives 0.5 grey at
/// alpha 0.7. The shader is set on the shared material, so it reaches every renderer that uses that
/// material, while the colour goes to this renderer's own material instance.
/// </summary>
public void Init(SystemInit sys) {
			
	system = sys;
	audioSettings = sys.audioSettings;
	Color col = Color.white * (IngamePoints.goosLostDependingOnCheckpoints / 20f);
	col.a = 0.7f;
	
	#region addedTransforms
	GetComponent<MeshRenderer>().sharedMaterial.shader = system.gooShader;
	GetComponent<MeshRenderer>().material.color = col;
	#endregion
	#region IngameGooParticle-Systems
	// A hidden 0.04-unit box collider on layer 10 is parented at the goo's centre.
	GameObject go = new GameObject("Collider",typeof(BoxCollider),typeof(MeshRenderer));
						
		go.transform.parent = transform;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localPosition = Vector3.zero;
		go.layer = 10;
		go.GetComponent<BoxCollider>().size = new Vector3(0.04f,0.04f,0.04f);
		go.renderer.enabled = false;
	

	GameObject psObj = new GameObject("ParticleSystem_Moving_Sperma",typeof(IngameGooMovingParticle));
	psObj.transform.position = transform.position;
	psObj.transform.parent = transform;
	psObj.GetComponent<ParticleSystem>().renderer.sharedMaterial = Resources.Load("materials/spark_gelb") as Material;
	psObj.particleSystem.gameObject.renderer.enabled = false;

	psObj.name = "Sparkle_gelb";
	ps_moving = psObj.GetComponent("IngameGooMovingParticle") as IngameGooMovingParticle;
	ps_moving.Init(sys);
	
	psObj = new GameObject("ParticleSystem_Jumping");
	psObj.transform.position = transform.position;
	psObj.transform.parent = transform;
	ps_jumping = psObj.AddComponent<IngameGooStartJumpingParticle>();
	ps_jumping.Init(sys);
	psObj = new GameObject("ParticleSystem_mainGoo_Jumping",typeof(ParticleSystem));
	psObj.transform.position = transform.position;
	psObj.transform.parent = transform;
	psObj.GetComponent<ParticleSystem>().renderer.sharedMaterial = Resources.Load("materials/SparkMitAlpha") as Material;
	psObj.particleSystem.gameObject.renderer.enabled = false;
	tr_jumping = psObj.AddComponent<IngameGooJumpingTrail>();
	tr_jumping.Init(sys);
	
	psObj = new GameObject("ParticleSystem_Landing",typeof(IngameGooLandingParticle));
	psObj.transform.position = transform.position;
	psObj.transform.parent = transform;
	psObj.GetComponent<ParticleSystem>().renderer.sharedMaterial = Resources.Load("materials/SparkMitAlpha") as Material;
	ps_landing = psObj.GetComponent("IngameGooLandingParticle") as IngameGooLandingParticle;	
	ps_landing.Init(sys);
	#endregion
	
	// The sound arrays are copied from somController, so every goo uses the same clips.
	gooHappyAgainInSwarm = sys.somController.happyAgainSound2;
	gooRareSoundRolling = sys.somController.ggoIsLaughingParticle;
	gooRareSoundJump = sys.somController.ggoIsHappyJumping;
	gooRareSoundJumpEnd = sys.somController.ggoIsHappyJumpingEnd;
	gooJumps = sys.somController.jumpingSounds;
	crippleJump = sys.somController.crippleJumpSounds;
	gooLands = sys.somController.landingSound;
	gooStartPushing = sys.somController.movingSound;
	gooDeadOutSwarm = sys.somController.deadThroughPing;
	gooDeadHitByRock = sys.somController.deadByImpactRock;
	gooDeadFall = sys.somController.outOfSwarm;
	gooDeadGotSpiked = sys.somController.crushedSounds;
	gooDeadPoisened = sys.somController.deadPoisenedSounds;
	gooPoisened = sys.somController.poisenedSounds;
	comesInMenuSoundName = sys.gamePlayOperationsData.goo.gooComesInSoundMenu;
	
	tr = transform;
	rg = GetComponent<Rigidbody>();
	
	
	if(optimizationsOperationsData.planto.on) distance = optimizationsOperationsData.some.additionalDistance;
	rg.mass = massOfGoo;
	rg.drag = dragOfGoo;
	rg.angularDrag = angularDragOfGoo;
	// The angular velocity cap is raised well above Unity's default of 7, so the large torques
	// from InputVelocity are not cut off.
	rg.maxAngularVelocity = 10000;
}

private float poisenCooldown = 0f;
private float poisenedLastTime = 1f;//timer between 1s to check if we are poisened
public	Light[] lights;				//swarmlights - later values are dependend to swarm
private float lightsFrequency;
private float lightsColorChangeSpeed;
			private float addValue;
public enum LightsLerpStatusEnum
{
lerping,end,cancel,stop
}
			private LightsLerpStatusEnum lightsStatus, lightsColorStatus;
public enum LightsSpecialEventEnum
{
Born, Killed, DeadCollected, LostCollected, MainGooChanged
}
public enum CoroutineEnum
{
startet, cancel, ended
}
/// <summary>
/// IngamePoints.ShowDeath has a separate sound case for each of these causes.
/// </summary>
public enum GooDiesOccasion
{
outOfSwarm, hitByRock, deepFall, gotSpiked, poisened
}
			MissionTrigger_FreeAndSurvive needsToSurviveScript;
			bool startAnimation;
			bool willChangeNow;
			GameObject previousCollidedGo;
/// <summary>
/// Only turns on the flag that allows VertexPainting to do anything.
/// </summary>
public void ChangeVertexPainting()
		{
			vertexPaintDebugColors = true;
		}

				#region VertexPainting
public enum StateOfCollectPlant
{
	Lumber, Fall, Eat, Eaten, Scale,Abort	
}
                    	/// <summary>
                    	/// The mesh of the hit object is cached and reused while the same transform
                    	/// is hit, and an error is logged if it has no MeshFilter or mesh. With
                    	/// planto off, UVs are rewritten around the main goo's contact point; with
                    	/// planto on, the plant state drives a collect effect instead.
                    	/// </summary>
                    	private void VertexPainting(RaycastHit rayHit)
						{
						if(vertexPaintDebugColors)
						{
							if(previousVertexMesh == null || rayHit.transform != previousTr)
							{
								if(rayHit.transform.GetComponent<MeshFilter>() != null)
								{
									if(rayHit.transform.GetComponent<MeshFilter>().mesh != null)
									{
										previousVertexMesh = rayHit.transform.GetComponent<MeshFilter>().mesh;
									}
									else
										Debug.LogError("Das Object " + rayHit.transform.name + " hat keinen Mesh im Meshfilter");
								}
								else
									Debug.LogError("Das Object " + rayHit.transform.name + " hat keinen MeshFilter");
							}
	
							Vector2[] vertexUvs = previousVertexMesh.uv;
							#region painting
							if(optimizationsOperationsData.planto.on == false)
							{
							Vector3 startPoint;


							if(rayHit.transform.eulerAngles.magnitude < 360 * 1.1f)
							{
								startPoint = (rotation * (mainGooTr.position - rayHit.transform.position));
							}
							else
							{
								startPoint = mainGooTr.position - rayHit.transform.localPosition;
							}
								// The depth is scaled to z = -startPoint.z / 10 and kept in [0,
								// 0.45]. For example, startPoint.z -3 gives 0.3, so the stored z
								// becomes floor(6) × 2.18 = 13.08. The x value 1.3 becomes
								// floor(2.6) = 2.
								float z = -startPoint.z / 10;
								z = z < .45f && z > 0? z : z <= 0? 0 : .45f ;
								
							startPoint = new Vector3(Mathf.Floor(startPoint.x * 2f), 0, Mathf.Floor(z * 20) * 2.18f);
							
								#region debug23
							int uv02_id;
							int uv02_idMax = vertexUvs.Length - 1;
							int uv02_idMin = 0;

								// The angle to forward is rounded, clamped to the index range and
								// then mirrored by the sign of x. For example, with 360 UVs, an
								// angle of 30 and x > 0, the index is 359 - 180 - 30 × 2 = 119;
								// with x ≤ 0 it is 0 + 180 + 60 = 240.
								uv02_id = Mathf.Max(Mathf.Min(Mathf.RoundToInt(Vector2.Angle(startPoint, new Vector3(0,0,1))), uv02_idMax),uv02_idMin);
								uv02_id = (startPoint.x > 0? vertexUvs.Length - 1 : 0) + (vertexUvs.Length / 2 * (startPoint.x > 0? -1 : 1)) + (uv02_id * (Mathf.RoundToInt((vertexUvs.Length / 2) / 90f)) * (startPoint.x > 0? -1 : 1));


								// Clamped to the array's bounds.
								if(uv02_id < uv02_idMin) uv02_id = uv02_idMin;
								if(uv02_id > uv02_idMax) uv02_id = uv02_idMax;

							Vector2 uv02 = vertexUvs[uv02_id];
								DebugMat.debug.lineRendererWall.SetPosition(1,mainGooTr.position + rayHit.point );
							

								#endregion
							float uvX = uv02.x + startPoint.x / vertexUvs.Length * 4; 
							float uvY = uv02.y + startPoint.z / vertexUvs.Length;
							Vector2 newUv = new Vector2(uvX, uvY);

							#endregion
								
								
							// Painting happens on objects without controls, or when the leader is
							// below the steep-rotation speed, the slope is under 70 degrees, and
							// either this goo moves faster than 2 or the controls forward to
							// another control.
							if(rayHit.transform.GetComponent<IngameControls>() == null || (mainGooRg.velocity.magnitude < optimizationsOperationsData.camControl.yVelocityToStopSteepRotation &&
							   steepAngle < steepMaxAngle &&
							   (rg.velocity.magnitude > 2 || rayHit.transform.GetComponent<IngameControls>().sendToOtherControl != null)))
							{

								Vector2[] newUvs = PointsToUvs.VectorsToUvs(rayHit.point, rayHit.transform);
								
								// The tests are checked in order: a slow leader eats, a
								// near-vertical downward drop on a very steep slope scales, a
								// climbable slope lumbers, and anything else aborts.
								if(mainGooRg.velocity.magnitude < optimizationsOperationsData.som.planto.veloToPlopCollect)
									collectPlantState = StateOfCollectPlant.Eat;	

								else if(mainGooRg.velocity.magnitude < optimizationsOperationsData.ice.yVeloToLumber && steepAngle > optimizationsOperationsData.steepAngleClimbable * 2 && Vector3.Angle(mainGooRg.velocity, Vector3.down) < 5)
									collectPlantState = StateOfCollectPlant.Scale;

								else if(mainGooRg.velocity.magnitude < optimizationsOperationsData.ice.yVeloToLumber && steepAngle < optimizationsOperationsData.ice.planto.climbeableSteepAngle)
									collectPlantState = StateOfCollectPlant.Lumber;

								else
									collectPlantState = StateOfCollectPlant.Abort;
								

								bool vertexUvPossible = true;

								// While any eater is counted, the copy is made but never written
								// back, so the mesh UVs stay unchanged.
								if( IngameControls.eaterCount > 0) vertexUvPossible = false; 


								// The new UVs are written into a copy, once at newUv.x and once
								// half the array further on, and each loop only writes while its
								// start stays within the array.
								Vector2[] masterUv = new Vector2[vertexUvs.Length];

								previousVertexMesh.uv.CopyTo(masterUv, 0);
								
							if(vertexUvPossible)
								for(int da = 0; da < newUvs.Length; da++)
								{
									if(newUv.x < vertexUvs.Length * .5f)
										masterUv[Mathf.RoundToInt(newUv.x + da)] = newUvs[da];
							
								}
								
								
							
								mainGooTr.position = new Vector3( mainGooTr.position.x, mainGooTr.position.y, mainGooTr.position.z);



							if(vertexUvPossible)
								for(int da = 0; da < newUvs.Length; da++)
								{
									if(newUv.x + vertexUvs.Length * .5f < vertexUvs.Length)
									masterUv[Mathf.RoundToInt(newUv.x + vertexUvs.Length * .5f + da)] = newUvs[da];
							
								}
								
							
							if(vertexUvPossible)
							previousVertexMesh.uv = masterUv;
							}
							else
							{
								// This branch reads the static collectPlantState, which only the
								// planto-off branch sets. It stops the leader, moves its body
								// collider to the hit point, emits 100 particles and colours four
								// indices spaced half the UV count apart.
								if(collectPlantState != StateOfCollectPlant.Abort)
								{
									mainGooRg.velocity = new Vector3(0,0,0);
									mainGooBodyCollider.position = rayHit.point;
									
									ps_moving.Emit(100,mainGooBodyCollider.position,Vector3.down,115,1.5f,Color.white);
								
									
									for(int da = 0; da < 4; da++)
									{
										Debug.Log("nok");
										rayHit.transform.GetComponent<IngameControls>().ApplyVertexUvsColor(Mathf.RoundToInt(newUv.x + da * (vertexUvs.Length * .5f)));
									}

								
								}
							}
							}
						}
						}
						#endregion
				
				
	
						private bool weJustFall = false;


			private float clampedRotationSqrMag;
public	float massOfGoo, dragOfGoo, angularDragOfGoo;


				bool startSwarmVeloLerp;
				float minTimerEachStage;
				float stageTimer;
				float veloCorrecter, veloCorLerped, oldSpeed;

				float lerpDecreaseImpactBaseOfLineNr = 3f;
				float weakenExpFunctionBase = 20f;
				float maxAnglePerFrame = 0.25f;
				float swarmVeloYAfterGravityCheck;


			int dirForHit = 0;
				int nrInStruct;
				int frameToDo;

			bool onlyCallJumpOnce;
			bool jumpTriggered;
			bool startRecordingJump;
			bool doTheJumpBehaviour;
			public static JumpClass[] jumps;
			int currentPosAtStruct;
			[HideInInspector]
			public int jumpStructPos;
			int recentJumpStructPos;
			Ray rayToHitGround;
			RaycastHit raycasthitForGround;
				bool weAreMovingAnObject;
				Transform objToMove;
				Rigidbody rigidToMove;
public	float 						gooComeInDuration;
public	float						angleToStopMoveBehave;
				float basicForce, torqueToApply, movingOffset, rotateForceMultiplier, movingTorqueToLerp;
				float timerIfNotReachedTargetToMove, timerIfNotReachedTargetToMoveMax;
				float bigForceMultiplier;
public	float						maxAngleForLocalMinMax;
				float previousTorqueToLerp;
/// <summary>
/// There are three kinds of contact: objects with controls are told about the collision, obstacles
/// with an effect run fling-out, flip-up or landing logic, and pop plants launch the goo.
/// </summary>
private void OnCollisionEnter(Collision collisionInfo)
{
	IngameControls trigger = collisionInfo.transform.GetComponent("IngameControls") as IngameControls;
	
	
	if(trigger != null)
	{
		trigger.InstructCollisionEnter(transform, collisionInfo);
		
		if(!IngamePoints.gooDependingOnOutOfSwarm && trigger.GetComponentInChildren<DoTheObstacleEffect>().flipUp)
			StartCoroutine("FlipUpBehaviour");

	
	}
	else if(collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>() != null ||
	collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>() != null)
	{
		// Without controls the blend of the object's velocity restarts from zero with each contact.
		velocityLerpValue01 = 0;

		if(IngamePoints.gooDependingOnOutOfSwarm == false)
		{
			DoTheObstacleEffect effect = collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>();
			if(effect != null)
			{
				if(effect.flingOut && frames > 30)
				{
					StartCoroutine("FlingOut");
				}

				if(effect.flipUp)
				{
				StartCoroutine("FlipUpBehaviour");
				return;
				}
			}
				
	
				// A contact whose normal points upward and lies within the climbable angle counts
				// as a landing. Pending invokes are cancelled, hit is set for 0.5 s and the leader
				// is pressed down with ten times gravity. A follower's timer is set just past the
				// death threshold, so InputVelocity kills it if frames is still below 30.
				if(collisionInfo.contacts[0].normal.y >= 0)
				{
					if(Vector3.Angle(collisionInfo.contacts[0].normal,new Vector3(0,1,0)) < optimizationsOperationsData.steepAngleClimbable)
					{
						CancelInvoke();
						weJustFall = false;
						
							hit = true;
							Invoke("StopHit",.5f);
						
							mainGooRg.AddForce(Physics.gravity * 10);

						if(!thisIsMainGoo)outOfSwarmGooDiesTimer = optimizationsData.getValue.gooDiesOutOfSwarm + 0.1f;
						if(thisIsMainGoo && !hopping)
						{
							StartCoroutine(ForceDownAfterJump());
						}
						else
						{
							try
							{
							effect.going2jump = false;
							}catch{}
						}

					}
					else if(mainGooRg.velocity.y < 0.1) mainGooRg.velocity = Vector3.Lerp(Vector3.zero, mainGooRg.velocity, .01f);
					

					
					// After a long stretch out of the swarm, any further obstacle contact starts
					// GoosAreDead.
					if(outOfSwarmGooDiesTimer > 2.5f)
						StartCoroutine("GoosAreDead");
					}
	
		}
		else if(thisIsMainGoo)
		{
			
			DoTheObstacleEffect effect = collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>();
			if(effect != null && effect.flingOut)
			{
				StartCoroutine("FlingOut");
			}
		
		}

	}
	else if(collisionInfo.transform.GetComponentInChildren<ObstaclePopPlant>() != null)
	{
		ObstaclePopPlant plopPlant = collisionInfo.transform.GetComponentInChildren<ObstaclePopPlant>();
		plopPlant.Init();
		// Subtracting (0,-150,0) adds 150 upward, so the goo is pushed off along the normal at 50
		// and lifted.
		rg.AddForce(collisionInfo.contacts[0].normal * 50 - new Vector3(0,-150,0));
		collisionInfo.transform.GetComponentInChildren<ObstaclePopPlant>().PopPlant();
	}

}
void OnCollisionStay(Collision collisionInfo) {

			if(outOfSwarmGooDiesTimer > optimizationsOperationsData.som.doDizzleGoo)
			{
				// dizzleForce goes 0, 10, 20 and then stays at 20, and a new DizzleRight coroutine
				// starts on every stay callback while the timer is high.
				if(dizzleForce < 20) dizzleForce += 10;
				StartCoroutine(DizzleRight(dizzleForce));
				
			}
				
			
			IngameControls collisionControls = collisionInfo.transform.GetComponent<IngameControls>();
			
			// Only obstacles with an effect are handled, and only when they block or are sliding
			// scenery.
			if(collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>() == null) return;

					
			else if(collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>().blocking
			||( collisionInfo.transform.GetComponent<SceneryTransformController>() != null 
			&& collisionInfo.transform.GetComponent<SceneryTransformController>().sliding ))
			{
				
	
				#region triggered colliders controls handling
				if(collisionInfo.transform.GetComponent<IngameControls>() != null)
				{
					collisionInfo.transform.GetComponent<IngameControls>().InstructCollisionStay(transform, collisionInfo,ref jumpingLerpValue01, ref jumping, ref gooStartPushing);
				}
				
				#endregion
				#region startObjectVelocity
				Vector3 newVelocity = Vector3.zero, transformVelocity = Vector3.zero;
				if(collisionControls != null)
				{
					// Touching a controlled object takes its velocity and resets the out-of-swarm
					// timer, which keeps this goo alive.
					newVelocity = collisionControls.thirdPartyObjectVelocity + collisionControls.sendVecToAdd;
					outOfSwarmGooDiesTimer = 0;
				}
				else
				{
										
					int rigidbodyFactor = 1;
					if(collisionInfo.transform.GetComponent<Rigidbody>() == null)
					{
						rigidbodyFactor = 0;
					}
					if(rigidbodyFactor >= 1)
					{	


						transformVelocity += collisionInfo.transform.GetComponent<Rigidbody>().velocity;
						
					}
					// A non-rigidbody object gets a rigidbodyFactor of 0, so this shift is zero for it.
					collisionInfo.transform.position += -collisionInfo.contacts[0].normal * Time.deltaTime * transformVelocity.magnitude * rigidbodyFactor;
				
				
					newVelocity = transformVelocity;
				}
				
				#endregion
				#region collider behaviour

					if(hit)
					{
						// While hit is set, a follower removes 10% of the leader's vertical
						// velocity, and any downward leader velocity is zeroed. Against controls,
						// an impulse opposes the leader's motion toward them.
						if(!thisIsMainGoo)mainGooRg.velocity = mainGooRg.velocity - 0.1f * Vector3.Project(mainGooRg.velocity, new Vector3(0,1,0));
						if(mainGooRg.velocity.y < 0) mainGooRg.velocity = new Vector3(mainGooRg.velocity.x,0,mainGooRg.velocity.z);

						if(collisionControls != null)
						{
						rg.AddForce(-Vector3.Project(mainGooRg.velocity,collisionControls.transform.position - transform.position),ForceMode.Impulse);
						}
					}

				
					if(IngamePoints.gooDependingOnOutOfSwarm && thisIsMainGoo)
					{
						DoTheObstacleEffect effect = collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>();
						if(effect != null && effect.flingOut && !hopping)
						{
							StartCoroutine("FlingOut");
						}
					
					}
				#region gooFallThroughPlant
				else if(!IngamePoints.gooDependingOnOutOfSwarm)
				{
					if(collisionInfo.transform.GetComponentInChildren<DoTheObstacleEffect>().sticky == true)
					{
						// A sticky obstacle moves the goo halfway toward gofta's position on each
						// stay callback.
						transform.position = Vector3.Lerp(gofta.position, transform.position, .5f);
					}
				}
					#endregion
				
				#region greyzone
				if(collisionInfo.transform.GetComponent<SceneryTransformController>() != null)
				{
					if(thisIsMainGoo)
					{	
						newVelocity += -collisionInfo.contacts[0].normal  * Time.deltaTime;
					}

				}
				
				// The vertical push opposes the contact normal and uses a separate setting for
				// objects with controls.
				if(collisionInfo.transform.GetComponent<IngameControls>() != null)
				{
					newVelocity += new Vector3(0, -collisionInfo.contacts[0].normal.y, 0) * Time.deltaTime * system.gamePlayOperationsData.som.fallFromUpgroundForwardPlatformMotion;
				}
				else
					newVelocity += new Vector3(0, -collisionInfo.contacts[0].normal.y, 0) * Time.deltaTime * system.gamePlayOperationsData.som.fallFromUpgroundPlatformMotion;
						
				#endregion
				// The touched object is pushed along the inverse contact normal by deltaTime,
				// about one unit per second of contact.
				collisionInfo.transform.position += -collisionInfo.contacts[0].normal * Time.deltaTime;
			
				{
				rg.velocity = (newVelocity*velocityLerpValue01)+(rg.velocity*(1-velocityLerpValue01)) ;
				}



			
			
			// The main goo's blend grows by 0.05 per 60 fps frame regardless of frame rate,
			// reaching 1 in about a third of a second. A follower's blend grows by 0.01 per
			// callback, so it takes 100 callbacks.
			if(thisIsMainGoo)
			{
			if(velocityLerpValue01 < 1)
			velocityLerpValue01 +=  0.05f * Time.deltaTime / 0.016667f;
			else
				velocityLerpValue01 = 1;
			}
			else
			{
				
			if(velocityLerpValue01 < 1)
			velocityLerpValue01 +=  0.01f;
			else
				velocityLerpValue01 = 1;
				
			}
			#endregion
		}
} void OnCollisionExit(Collision collisionInfo) {

			IngameControls trigger = collisionInfo.transform.GetComponent("IngameControls") as IngameControls;

	if(trigger != null )
	{
		#region triggered colliders controls handling
		
		
		
		trigger.InstructCollisionExit(transform);
		#endregion
		
	}
	
	// Leaving any contact clears the jump and hit state and restarts the distance coroutines. Goo
	// older than 30 frames also start falling off the wall.
	dirForHit = 0;
	jumping = false;
	StartCoroutine(ResetHit());
	
	StartCoroutine(SetMinDistTo(false));
	StartCoroutine(SetMinFrameDistanceTo(false));
	startSwarmVeloLerp = false;
	
	if(frames >= 30)
	{
		StartCoroutine(FallFromWallObject());
		
		Debug.Log("hero");
		
		mainGooRg.velocity =  mainGooRg.velocity + new Vector3(0,Vector3.Project(rg.velocity,new Vector3(0,0,1)).y, 0);
		
		
	}

}

/// <summary>
/// After construction, only the frame counts and the jumping flag are set; jumpStartForce,
/// frameCountRecord and recordedVeloNr keep their default of zero.
/// </summary>
public class JumpClass
{
	public float jumpStartForce;
	public int maxFramesToRecord;
	public int framesToRecord;
	public int frameCountRecord;
	public int recordedVeloNr;
	public bool jumping;

	public JumpClass(Vector3 _startPos, int _maxFramesToRecord, int _framesToRecord, bool _jumping)
	{
		maxFramesToRecord = _maxFramesToRecord;
		framesToRecord = _framesToRecord;
		jumping = _jumping;
	}
}
}
