/*
 * Plays the animations of one seed cut: animationNames, animationScripts, overwriteAnimSpeed and
 * animationModes are parallel arrays by slot, and slots with an empty name are skipped. The first
 * GooGel-tagged collider enables each slot's AnimationOffset and raises a SeedCutEvent with
 * seedAnimationNr; later entries are ignored. ResetAnimationByCheckpoint and ResetSeed rewind the
 * slots for a restart and switch their playback on or off.
 */
using UnityEngine;

public class TriggerForSeedAnimation : MonoBehaviour {

	public int seedAnimationNr;

	public string[] animationNames;
	public AnimationOffset[] animationScripts;
    public bool activatePhysics;

    public Rigidbody[] physicsToActivate;

    public WrapMode[] animationModes;

    public float[] overwriteAnimSpeed;

    bool activated;

    // Set back by the checkpoints when the level starts over.
    [HideInInspector] public bool firstPlay = true;
    [HideInInspector] public bool animIsPlaying;
    public ParticleSystem particle_explode;

	void Start()
	{
		// Sets every named slot's clip to ClampForever before the modes below may override it.
		ResetAnimationByCheckpoint (false, false);


        if (animationModes != null)
        {
            // Speeds and modes apply only when animationModes is set; animationNames must be at
            // least as long as animationScripts.
            for (int k = 0; k < animationScripts.Length; k++)
            {
                if (animationNames[k].Equals(""))
                    continue;


                if (overwriteAnimSpeed != null && overwriteAnimSpeed.Length > k)
                {
                    // Enumerating an Animation yields its AnimationStates, so every clip state of
                    // that slot gets the speed.
                    foreach (AnimationState a in animationScripts[k].GetComponent<Animation>())
                        a.speed = overwriteAnimSpeed[k];
                }

                // Sets animation in offset script
                if(animationModes.Length > k)
                    animationScripts[k].animationDetails.clip.wrapMode = animationModes[k];

            }
        }
	}

    void OnTriggerEnter(Collider col)
    {
        if (activated)
            return;

        if (col.tag.Equals("GooGel"))
        {
            for (int k = 0; k < animationScripts.Length; k++)
            {
				if (animationScripts [k] == null) {
					Debug.LogError ("animationScripts element is null! " + name + ";" + k);
					continue; 
				}

				if (animationNames [k] == null || animationNames [k].Equals ("") || animationScripts[k].animationDetails.clip == null) {
					continue; 				
				}

                

                // Other slots play once; slot 0 is switched to ClampForever and initialised.
                animationScripts[k].animationDetails.clip.wrapMode = WrapMode.Once;
                animationScripts[k].enabled = true;

                if (k == 0)
                {
                    animationScripts[k].animationDetails.clip.wrapMode  =  WrapMode.ClampForever;
                    animationScripts[k].Init();
                }
            }
            
            EventManager.Instance.TriggerEvent(new EventManager.SeedCutEvent(ScriptPlayer.geeChoosen, seedAnimationNr));
            
            activated = true;
        }
    }
    
    public void ResetAnimationByCheckpoint(bool reset, bool setActive)
    {
		if (animationNames == null)
			return;

// Activiert die entsprechenden Animation im Level Einstiegs Script
        for (int k = 0; k < animationScripts.Length; k ++)
        {
            

            // Animation ist schon durchgelaufen, also Objekt bearbeiten!
			if (animationNames [k] == null) { Debug.LogError ("BULLSHIT"); continue; }
			if (animationNames[k].Equals(""))
                continue;

			if (animationScripts[k] != null)
            		animationScripts[k].animationDetails.clip.wrapMode = WrapMode.ClampForever;

			if (reset)
            {
                // With a CouldPlay whose exact matches seedAnimationNr the Animation itself is
                // recorded; otherwise a string key of the object's name and seed number, such as
                // Del:Door/2.
                if(System.Array.Exists(animationScripts[k].gameObject.GetComponents<CouldPlay>(), i => i.exact ==  seedAnimationNr))
                    WithinLevelManager.instance.RemovedAnimations.Add(animationScripts[k].gameObject.GetComponent<Animation>());
                else
                    WithinLevelManager.instance.RemovedAnimations.Add("Del:" + animationScripts[k].transform.name + "/" + seedAnimationNr);

            }

            // wenn Animation wieder zurueckgesetzt wird, aber als aktiv betrachtet wird!
            if (!setActive)
                continue;

            // Runs a full ResetSeed pass for every named slot; each pass leaves the same state.
            ResetSeed(false);
        }        
    }

    

    public void ResetSeed(bool animationPlaying)
    {
		if (animationNames == null)
			return;
// Setzt die LevelObjekte auf bool
        for (int k = 0; k < animationScripts.Length; k++)
        {


			if (animationNames[k] == null) { Debug.LogError ("BULLSHIT"); continue; }
			if (animationNames[k].Equals(""))
                continue;

			if (animationScripts [k] == null) { continue; }
			AnimationState ast = animationScripts[k].animationDetails;

			// Every slot with a script is rewound, but only slots with a LoadLevelSeed get their
			// playback switched.
			if (ast != null)
            	ast.normalizedTime = 0;


            LoadLevelSeed lse = animationScripts[k].gameObject.GetComponent<LoadLevelSeed>();
            if (lse == null)
                continue;

            // The flag goes to LoadLevelSeed, the AnimationOffset's playAnimation and enabled, and
            // every Animation on that object.
            lse.AnimationRelevant = animationPlaying;
			
			animationScripts [k].playAnimation = animationPlaying;
			animationScripts [k].enabled = animationPlaying;

            foreach (Animation a in animationScripts[k].GetComponents<Animation>())
                a.enabled = animationPlaying;

            if (k == 0 && animationPlaying)
            {
                animationScripts[k].animationDetails.clip.wrapMode = WrapMode.ClampForever;
                animationScripts[k].Init();
            }
        }
    }
}
