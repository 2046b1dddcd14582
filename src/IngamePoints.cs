/*
 * Keeps the level's goo count and turns changes to it into spawning, game over or a checkpoint
 * restart, and it also drives the level audio and the goo death effect. Init must run first: it
 * stores the SystemInit that the spawn and death code reads, sets the starting count and creates
 * goo until the swarm's list matches that count. SpawnGoo and ForceCreateGoo start the GooCreation
 * coroutine, which keeps dividing goo with a two-second particle effect until its conditions fail.
 * gooCount is shared by AddPoints, DecreaseGooCount and CreateGoo, and each of these refreshes
 * coPointsDisp after changing it. ShowDeath sets up a single shared "DeathVisualiation" cube the
 * first time it runs and then reuses it.
 */
using UnityEngine;
using System.Collections;
using static Sound;

public partial class IngamePoints : MonoBehaviour {

	const float 				energyStateSwitch = 8;

   public	 GameObject         	gameSolvedPrefab, gooPrefab, gooCreateParticlePrefab, gameOverPrefab, energyParticles;
	 public	 bool               	instantGooSpawn;

			/// <summary>
			/// These counters are static, so every instance shares them and they outlive a single
			/// level. goosLostThisRun sets the brightness of ShowDeath's colour, for example 10
			/// lost goo gives 10 / 20 = 0.5 grey.
			/// </summary>
			public static int			overallGoosLost, goosLostThisRun, goosLostDependingOnCheckpoints;

			/// <summary>
			/// The player's goo count. CreateGoo raises it from 0 to 1, and DecreaseGooCount clamps
			/// it to 0 when the game ends.
			/// </summary>
			int 						gooCount;

			float 						gooEnergy, gooEnergyStart;
	public	float[]						pingPongSpeedState;
	public	float						pingPongSpeedStateOnBoost;
			float						levelTime;
			/// <summary>
			/// Init sets this to -1 and CreateGoo adds one per goo. The spawn-height loops count it
			/// down toward gooCount and add 0.17 to the height for each step.
			/// </summary>
			int							gooCountForLights;
			int							activeState;
			int							energyStates;
	public	int[]						energyPercentageBorders;
	//sound
	public	AudioClip[]					gooSoundDivide;
	[SerializeField]
	public BrividorAudioSettings       	audioSettings;

			int							updateRate;
			int							frameCountToMakeNoise;
			int							targetFramceForNoise;
			

			public	float				emptyEnergyBarTime;
			public float				ecgci;	//energyCountGooCountIndexOfState
            public float percentageOfEnergyAfterPlop;
			SystemInit					system;
			int							recentState;

			MissionTrigger_NoGooDied	missionNoGooDied;
	
			CheckPoint 					checkPoint;

			//energy bar vizualition
	public	float						timeInSecondsForScreenWidth;
			GameObject					energybar;
			MeshFilter					energybarMf;
	public	Material					energybarMaterial;
			GameObject					energypool;
			MeshFilter					energypoolMf;
	public	Material					energypoolMaterial;
	public	TextMesh					debugEnergy, debugEnergyPool, debugTimeUntilGameOver, debugFps, debugQualitySettings;
			int							screenWidthForBar;
			Mesh						mesh, poolMesh;
			int							energyState;

			Inlay						energybarVizScript;
			bool						musicSmall, musicMedium, musicBig, updatesEnergybar, energybarActive;
	
			//atmo sounds
	public AudioClip 					soundAtmo01, soundTeilen, soundEnergyAtmo1, soundEnergyAtmo2, soundEnergyAtmo3;
	//music sounds
	public AudioClip					soundMusicSmall, soundMusicMedium, soundMusicBig, soundGameOver;
	public	AudioClip					soundMusicBridgeMediumToSmall, soundMusicBridgeSmallToMedium, soundMusicBridgeBigToMedium, soundMusicBridgeMediumToBig;

			GameObject					musicGo, atmoEnergy;

	public	AudioClip					energyBoostOverSound, energyDyingOverSound, energyBoostBeginSound, energyDyingBeginSound;
	public	AudioClip					energyUpSound, energyDownSound;
	public	GameObject					gooDiesByRockPrefab, gooDiesBySpikePrefab, gooDiesByFallPrefab, gooDiesByPoisenPrefab;
			int							jv;
/// <summary>
/// The order matters: system and the checkpoint are stored before any goo is created, the goo are
/// created up to the count, and only then is the checkpoint's goo added on top. For example, with a
/// StartGooCount of 5 and 2 goo already in the swarm, CreateGoo runs 3 times.
/// </summary>
public void Init(SystemInit sys) {

		system = sys;
		updateRate = 5;
		checkPoint = Globals.globals.data.checkpointToPlay;
		// An existing "SoundGo" object is reused, so calling Init again does not add a second
		// looping atmosphere source.
		if(GameObject.Find("SoundGo") == null)
		    atmoEnergy = new GameObject("SoundGo", typeof(AudioSource));
		else
		    atmoEnergy = GameObject.Find("SoundGo");
		atmoEnergy.audio.clip = soundAtmo01;
        atmoEnergy.audio.loop = true;
		StartCoroutine(LevelStartAudio());


		PlayEnergySound(soundAtmo01);
		coPointsDisp.thisTransform.position = new Vector3(0,GooScreenLimit.y + GooScreenSize.y / 2, 0);
		coPointsDisp.Init(1);	
		// The count is taken from StartGooCount only when missionCounter is 0. Otherwise gooCount
		// keeps whatever value it already had.
		if(Globals.globals.data.missionCounter == 0f) gooCount = Globals.globals.data.StartGooCount;
		if(generatorStarter) Globals.globals.data.PlayedCheckpoint = 0;
		Debug.Log(gooCount + " gooCount");

		activeState = 0;

		energyStates = energyPercentageBorders.Length;

		// CreateGoo does not raise gooCount except from 0, so this loop only fills the swarm up to
		// the count and leaves the count itself unchanged.
		if(sys.swarm.gooObjects.Count < gooCount) 
		{
			for(int ix = sys.swarm.gooObjects.Count; ix < gooCount; ix++)
			{
				CreateGoo();
			}
		}
		coPointsDisp.SetPoints(gooCount);

		

		init = true;
		jv = 0;
		gooCountForLights = -1;

		// When playing from a checkpoint, the reindeer objects it lists are destroyed and its goo
		// count is added through AddPoints, which also refreshes the display.
		if(checkPoint != null)
		{
			
			if(checkPoint.scriptDim.reindeers != null)
				foreach(GameObject reindeer in checkPoint.scriptDim.reindeers)
				{
					Destroy(reindeer);
				}
			AddPoints(checkPoint.gooCount);
		}
		// Time.timeScale is set back to 1, so the level runs at normal speed whatever value it had
		// before Init.
		Time.timeScale = 1;

GC.Setup();
}

	public void 		SetCheckpoint(CheckPoint cp) { this.checkPoint = cp;		}

	/// <summary>
	/// This property can only be set. Below 30 fps the target line is red at both ends; at 30 or
	/// more it runs from red to green.
	/// </summary>
	public		int		FramesPerSec	{ set { debugFps.text = value + " fps"; DebugMat.debug.lineRendererTarget.SetColors(Color.red,value < 30? Color.red : Color.green);		}}

	/// <summary>
	/// SetParticles with a count of 0 removes the particles that are still alive, and turning
	/// emission off stops new ones, so the plant anchor's effect disappears at once.
	/// </summary>
	void StopEnergyBar()
	{	
		GameObject.Find("UIAnchor-BottomCenter/Floor/Plantanker").particleSystem.enableEmission = false;
		GameObject.Find("UIAnchor-BottomCenter/Floor/Plantanker").particleSystem.SetParticles(new ParticleSystem.Particle[]{new ParticleSystem.Particle()},0);
		energypool.SetActive(false);
	}

   /// <summary>
   /// Only adds and refreshes the display. Unlike DecreaseGooCount, it never checks for game over.
   /// </summary>
   public void  	AddPoints(int points) {
		gooCount += points;
		coPointsDisp.SetPoints(gooCount);
	}
   public void 		SpawnGoo() {
 		StartCoroutine(GooCreation());
  	}

public void			ForceCreateGoo()
		{
		StartCoroutine(GooCreation());

		}
/// <summary>
/// A new goo is made only while the swarm's invincibility is 0 and it holds fewer than 30 goo
/// objects, or when instantGooSpawn is set. Otherwise the plant anchor's emissive colour fades to
/// red over 5 seconds and then from red to black over another 5 seconds.
/// </summary>
IEnumerator GooCreation()
	{
		if((system.swarm.gooSpawn.invincibility == 0f && system.swarm.gooObjects.Count < 30) || instantGooSpawn == true)
		{
			// With one goo or fewer, or with instant spawn, the goo appears right away with no
			// sound, particle or delay.
			if(gooCount <= 1 || instantGooSpawn == true)
			{
				CreateGoo();
			}
			else
			{
				if(!instantGooSpawn)

					PlaySound(gooSoundDivide[UnityEngine.Random.Range(0,gooSoundDivide.Length)]);
	
				
				
				GameObject go = (GameObject)Instantiate(gooCreateParticlePrefab,new Vector3(0,GooScreenLimit.y,0),Quaternion.identity);
				Transform motivationParticleTr = go.transform;
				
				motivationParticleTr.localScale = new Vector3(GooScreenSize.x *.1f,GooScreenSize.y * .1f,1);
				Transform src = system.gameCamera.cam.transform;
				
				// Each step of the loop lowers gooCountForLights by one and raises the height by
				// 0.17. For example, with gooCountForLights at 4 and gooCount at 3, the loop runs
				// twice, adds 0.34 and leaves gooCountForLights at 2.
				float plussY = .3f * GetSizeForY(src,0);
				while(gooCountForLights >= gooCount)
				{
					plussY += .17f;
					gooCountForLights--;
				}
				
				Vector3 pos = ( src.rotation *  Vector3.up) * plussY;
				Vector3 locVec2 = ( src.rotation * Vector3.right ) * GooScreenSize.x * 0.2f;
				
				// The sideways factor is 0.5 when particlePower is 0 and falls to 0 when
				// particlePower is 4.8.
				pos += locVec2 * (.5f - (particlePower * .5f / 4.8f));
				pos += (( src.rotation * Vector3.forward ) * GooScreenSize.x * 0.3f);
				
				Vector3 posF = motivationParticleTr.position;
						motivationParticleTr.localPosition = new Vector3(posF.x + pos.x, posF.y + pos.y, posF.z + pos.z);
						// This assignment replaces the one above, so x comes from the plant
						// anchor's local x plus the offset.
						motivationParticleTr.localPosition = new Vector3(GameObject.Find("UIAnchor-BottomCenter/Floor/Plantanker").transform.localPosition.x + pos.x, posF.y + pos.y, posF.z + pos.z);
				
				// After the delay the division's particle gives way to the new goo, and the coroutine
				// restarts itself, so it keeps dividing until the count or invincibility conditions
				// stop it.
				yield return new WaitForSeconds(2.0f);
				Destroy(go);
				CreateGoo();
				StartCoroutine(GooCreation());
			}
		}
		else
		{
			Material mat = GameObject.Find("UIAnchor-BottomCenter/Floor/Plantanker").renderer.material;
			Color startColor = mat.GetColor("_EmisColor");
			for(float elapsed = 0; elapsed < 5; elapsed += Time.deltaTime)
			{
				mat.SetColor("_EmisColor",Color.Lerp(startColor, Color.red,elapsed / 5.0f));
				yield return new WaitForEndOfFrame();
			}
			// In the second fade the red channel is 1 - elapsed / 5, for example 0.5 after 2.5
			// seconds, ending at black.
			float value = 0;
			for(float elapsed = 0; elapsed < 5; elapsed += Time.deltaTime)
			{
				value = 1 - elapsed / 5.0f;
				mat.SetColor("_EmisColor",new Color(value,0,0));
				yield return new WaitForEndOfFrame();
			}
		}

	}
	/// <summary>
	/// Unlike GooCreation, this loop uses &gt; rather than &gt;=, so it takes one step fewer when
	/// the two counts are equal. The new goo is initialised, its lights coroutine is started, it is
	/// registered with the swarm, and then gooCountForLights is advanced.
	/// </summary>
	void CreateGoo() 
	{
	    if (gooCount == 0)
			gooCount = 1;
		// 256 times the zero vector is still the origin, so the goo starts at (0,0,0) before the
		// offset is added.
		GameObject go = (GameObject)Instantiate(gooPrefab,256 * new Vector3(0,0,0),Quaternion.identity);
		Transform gooTr = go.transform;
	
		gooTr.localScale = new Vector3(GooScreenSize.x *.5f,GooScreenSize.y * .5f,1);
		Transform src =  Globals.globals.cgo.cam.transform;

		float plussY = 1 * GetSizeForY(src,0);
		while(gooCountForLights > gooCount)
		{
			plussY += .17f;
			gooCountForLights--;
		}
		
		Vector3 pos = ( src.rotation *  Vector3.up) * plussY;
		Vector3 locVec2 = ( src.rotation * Vector3.right ) * GooScreenSize.x * 0.2f;
		pos += locVec2 * (.5f - (particlePower * .5f / 4.8f));

		pos += (( src.rotation * Vector3.forward ) * GooScreenSize.x * 0.3f);

		Vector3 posF = gooTr.position;
			
				gooTr.localPosition = new Vector3(posF.x + pos.x, posF.y + pos.y, posF.z + pos.z);
		go.name = "Goolumbus";
		go.GetComponent<IngameSchwarm>().Init(system);
		go.GetComponent<IngameSchwarm>().StartCoroutine("LightsStart");
		system.swarm.SetGooIntoObjects(go);
		gooCountForLights++;
	}

	/// <summary>
	/// Destroys the collected object and raises the static dead-goo counter on JumpOnSpawner.
	/// </summary>
	public 		void DeadKugelCollected(GameObject kugel) {
		Destroy(kugel);
		JumpOnSpawner.deadGooCount++;
	}
	/// <summary>
	/// When the count drops to 0 or below, there are two outcomes. With no checkpoint, or one that
	/// has not been played yet, the energy bar stops, the count is clamped to 0 and the game ends.
	/// With a checkpoint that has already been played, all sounds stop and play restarts from it.
	/// For example, a count of 2 with val 3 gives -1, and with no checkpoint that becomes 0 and
	/// game over.
	/// </summary>
	public void DecreaseGooCount(int val)
	{

		gooCount -= val;
		if(gooCount <= 0 && (checkPoint == null || !checkPoint.gotPlayedAlready)) {
		StopEnergyBar();
			
			gooCount = 0;
			ThirdPersonController.matteLeft = true;
			ScriptGameOver();
			
		
		}
		else if (gooCount <= 0 && checkPoint != null && checkPoint.gotPlayedAlready) {
			DoPlaySound.soundList.FindSoundByName(PickleBase.PickleActionName.StopAll_Sound);	
			StartOverFromCheckpoint();
		}
		coPointsDisp.SetPoints(gooCount);

		
	}
	
	/// <summary>
	/// An existing object named "GameOverPrefab" is reused; otherwise the prefab is instantiated at
	/// its own pose. The mission trigger object is then destroyed, all sound is stopped and the
	/// "GameOver" message is sent.
	/// </summary>
	public void ScriptGameOver() {
		GameObject gameOver = GameObject.Find("GameOverPrefab");
		if(gameOver == null)
		gameOver = (GameObject)Instantiate(gameOverPrefab,
		 gameOverPrefab.transform.position, gameOverPrefab.transform.rotation);

		gameOver.name = gameOverPrefab.name;
		gameOver.transform.localScale = new Vector3(GooScreenSize.x, GooScreenSize.y, GooScreenSize.y);
			
		if(missionNoGooDied != null)
			Destroy(missionNoGooDied.gameObject);
		
		AddSoundToGameLibrary.FindOrCreateSoundObj(PickleBase.PickleActionName.StopAll_Sound,null,GetRead(ReadType.SoundLibrary));
		SystemMessages.systemMessages.Message("GameOver");
	}

		/// <summary>
		/// A null trigger leaves the state untouched. Otherwise the trigger is stored for
		/// ScriptGameOver, both goo displays are hidden and the energy bar stops.
		/// </summary>
		public void SetNoGooDied(MissionTrigger_NoGooDied mt)
		{

		if(mt == null)
		{
			return;
		}

		missionNoGooDied = mt;

		NGUITools.SetActive(gooCount2Display.gameObject,false);
		NGUITools.SetActive(goo2Display.gameObject,false);
		StopEnergyBar();
		}

		/// <summary>
		/// Only this helper checks for a null clip. PlayEnergySound and PlayMusic pass the clip's
		/// name straight to the audio manager.
		/// </summary>
		void PlaySound(AudioClip clip)
		{
		if(clip == null)
			Debug.LogError("No SoundClip for IngamepointsScript");
		else
			GetLastRead(ReadType.AudioManager).AddClip(clip.name,clip,GetLastRead(ReadType.SoundLibrary));
          
		}
		void PlayEnergySound(AudioClip clip)
		{
			GetLastRead(ReadType.AudioManager).AddClip(clip.name,clip,GetLastRead(ReadType.SoundLibrary));
		}
	void PlayMusic(AudioClip clip)
		{
			GetLastRead(ReadType.AudioManager).AddClip(clip.name,clip,GetLastRead(ReadType.SoundLibrary));
		}

	

	
	public void AllowPlayMusic()
	{
		// The sound-stopping coroutine runs only while the level is not solved overall.
		if(!system.oldGlobals.levelIsOverallSolved )StartCoroutine(energyDeviceForDeath.StopAllSoundBehaviour());
	}

	
#region deathViz
	/// <summary>
	/// Creates the shared "DeathVisualiation" cube only if it is missing. Its renderer is hidden
	/// with shadows off, and a property block gives it white emission and the LightGooMulti2
	/// texture.
	/// </summary>
	void	InitDeathVizOnce()
	{
		tarpGooDeadLightMaterial = Resources.Load<Material>("materials/tarpGooDeadLight");

if(GameObject.Find("DeathVisualiation") == null)
	{
		GameObject.CreatePrimitive(PrimitiveType.Cube).name = "DeathVisualiation";

	}
	GameObject deathShitGo = GameObject.Find("DeathVisualiation");
	deathShitGo.renderer.enabled = false;
	deathShitGo.renderer.castShadows = false;
	
	mpb = new MaterialPropertyBlock();
	mpb.SetColor("_EmisColor",Color.white);
	mpb.SetTexture("_TexEmissive",Resources.Load<Texture2D>("textures/LightGooMulti2"));
	deathShitGo.renderer.SetPropertyBlock(mpb);


	}
	/// <summary>
	/// The death visualisation is set up lazily on the first death. Each cause picks a random clip
	/// from its own array, and poisoned goo get the tarp material while every other cause uses the
	/// shared lit material.
	/// </summary>
	public 	void 		ShowDeath(IngameSchwarm.GooDiesOccasion howWeDie, Vector3 pos, Quaternion rot, Vector3 previousVelo) 
	{
		if(!initDeathViz)
		{
			initDeathViz = true;
			InitDeathVizOnce();
		}
			Color col = Color.white * (goosLostThisRun / 20f);
			col.a = 1;
			
			//sound
			switch(howWeDie)
			{
				case IngameSchwarm.GooDiesOccasion.outOfSwarm:
				PlaySound(system.somController.deadThroughPing[UnityEngine.Random.Range(0,system.somController.deadThroughPing.Length)]);
				break;
				
				case IngameSchwarm.GooDiesOccasion.hitByRock:
				PlaySound(system.somController.deadByImpactRock[UnityEngine.Random.Range(0,system.somController.deadByImpactRock.Length)]);
				break;
				
				case IngameSchwarm.GooDiesOccasion.deepFall:
				PlaySound(system.somController.outOfSwarm[UnityEngine.Random.Range(0,system.somController.outOfSwarm.Length)]);	
				break;
				
				case IngameSchwarm.GooDiesOccasion.gotSpiked:
				PlaySound(system.somController.crushedSounds[UnityEngine.Random.Range(0,system.somController.crushedSounds.Length)]);	
				break;
				
				case IngameSchwarm.GooDiesOccasion.poisened:


					PlaySound(system.somController.deadPoisenedSounds[UnityEngine.Random.Range(0,system.somController.deadPoisenedSounds.Length)]);	
				break;
			}
		// Every cause except hitByRock starts the velocity measurement at this object's position
		// with the colour computed above.
		if(howWeDie != IngameSchwarm.GooDiesOccasion.hitByRock)
		StartCoroutine(GlobalShit.MeasureGooVelcoity(this.transform, this.transform.position, 2,col));



		GameObject go = GameObject.Find("DeathVisualiation");				
		go.transform.position = pos;
		go.transform.rotation = rot;
		go.transform.localScale = new Vector3(1,1,1);
		if(howWeDie == IngameSchwarm.GooDiesOccasion.poisened)
		go.renderer.material = tarpGooDeadLightMaterial;
		else
		go.renderer.material = optimizationsOperationsData.mats.mitLicht_50halb;
		// The particle count is the angle between the swarm velocity and up, times 40, plus a
		// random value in [-1, 1], truncated to an int. For example, an angle of 90 degrees emits
		// between 3599 and 3601 particles.
		go.particleEmitter.Emit(((int)((Vector3.Angle(optimizationsOperationsData.som.SchwarmVelocity,Vector3.up) * 40) + UnityEngine.Random.Range(-1f,1f))));
		}
	
#endregion
}
