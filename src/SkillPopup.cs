/*
 * A popup that grants the next skill in a fixed order. Close, on its first call only, resets the
 * scales and hides the texts and the close button. It then walks a chain of checks on SystemInit's
 * skill flags. The first check that passes sets its flag, text and description, and gotSkill
 * blocks every later check, so one call grants at most one skill. With a skill, the texts are
 * filled and OpenSkillUnlocked plays the scale-in sequence; with none, the popup deactivates.
 */
using UnityEngine;
using System.Collections;

public class SkillPopup : MonoBehaviour {
	
	private string[] skillUnlockedTexts;
	private string lostSkillsText;
	private string[] skillDescriptionTexts;
	private string lostSkillsDescription;
	public GameObject skillUnlocked, skillDescription, congratsText;
	public MeshRenderer skillPicMr;
	public GameObject lostSkillsTextGo;
	public GameObject newMissionsAppear;
	public GameObject closeButton;

	bool isOpen;

	public ParticleSystem openParticle;
	public ParticleSystem looseSkillsParticle;

	public AudioClip newSkillSound;
	public Sound.BrividorAudioSettings audioSettings;
	
	/// <summary>
	/// After 0.3 s the sound plays and the texture is set. Five eased scale tweens follow: title
	/// in, congrats in, congrats out, title out, description in. The close button shows last. go
	/// must carry a SystemInit.
	/// </summary>
	IEnumerator OpenSkillUnlocked(GameObject go, Texture2D skillPic, int skillNr) {

		yield return new WaitForSeconds (0.3f);

		// play sound
		SystemInit system = go.GetComponent<SystemInit> ();
		if (audioSettings != null && newSkillSound != null) 
			system.soundScript.PlaySoundAtPos (newSkillSound, go.transform.position, audioSettings);
		
		skillPicMr.material.SetTexture ("_MainTex", skillPic);
		
		// Close hid the texts and the close button; each shows again as its turn comes.
		skillUnlocked.SetActive (true);
		float te01 = 0.0f;
		// te01 rises by 0.03 per fixed step, so each tween takes 34 steps; SmoothStep clamps t to
		// [0, 1], so the last step lands on exactly 1.
		while (te01 < 1.0f) {
			te01 += 0.03f;
			Vector3 tempVec = new Vector3 (1.0f, 1.0f, 1.0f);
			tempVec *= Mathf.SmoothStep (0.0f, 1.0f, te01);
			skillUnlocked.transform.localScale = tempVec;
			
			yield return new WaitForFixedUpdate ();
		}
		
		congratsText.SetActive (true);
		te01 = 0.0f;
		while (te01 < 1.0f) {
			te01 += 0.03f;
			Vector3 tempVec = new Vector3 (1.0f, 1.0f, 1.0f);
			tempVec *= Mathf.SmoothStep (0.0f, 1.0f, te01);
			congratsText.transform.localScale = tempVec;

			yield return new WaitForFixedUpdate ();
		}
		
		te01 = 1.0f;
		// Counting down ends at -0.02, which SmoothStep clamps to 0, so the scale reaches zero.
		while (te01 > 0.0f) {
			te01 -= 0.03f;
			Vector3 tempVec = new Vector3 (1.0f, 1.0f, 1.0f);
			tempVec *= Mathf.SmoothStep (0.0f, 1.0f, te01);
			congratsText.transform.localScale = tempVec;
			
			yield return new WaitForFixedUpdate ();
		}
		
		te01 = 1.0f;
		while (te01 > 0.0f) {
			te01 -= 0.03f;
			Vector3 tempVec = new Vector3 (1.0f, 1.0f, 1.0f);
			tempVec *= Mathf.SmoothStep (0.0f, 1.0f, te01);
			skillUnlocked.transform.localScale = tempVec;
			
			yield return new WaitForFixedUpdate ();
		}

		skillDescription.SetActive (true);
		te01 = 0.0f;
		while (te01 < 1.0f) {
			te01 += 0.03f;
			Vector3 tempVec = new Vector3 (1.0f, 1.0f, 1.0f);
			tempVec *= Mathf.SmoothStep (0.0f, 1.0f, te01);
			skillDescription.transform.localScale = tempVec;
			
			yield return new WaitForFixedUpdate ();
		}
		closeButton.SetActive (true);
	}
	
	public void Close() {
		
		// isOpen is private and is only ever set to true here, so only the first call to Close
		// does anything.
		if (isOpen == false) {
			newMissionsAppear.SetActive(false);
			gameObject.SetActive(true);

			isOpen = true;
			skillUnlocked.transform.localScale = Vector3.one;
			congratsText.transform.localScale = Vector3.one;
			skillDescription.transform.localScale = Vector3.one;


			// set stuff
			
			while (skillUnlocked.activeSelf == true) {
				skillUnlocked.SetActive (false);
			}

			while (congratsText.activeSelf == true) {
				congratsText.SetActive (false);
			}

			while (skillDescription.activeSelf == true) {
				skillDescription.SetActive (false);
			}

			while (closeButton.activeSelf == true) {
				closeButton.SetActive (false);
			}


			bool gotSkill = false;
			// SystemInit is looked up on the popup's own object; without it, only a log line is
			// written.
			SystemInit system = (SystemInit)gameObject.GetComponent(typeof(SystemInit));
			if (system == null) {
				Debug.Log ("SKILLPOPUP: No System found");
			} else {
				Texture2D tex = null;
				string text = null;
				string desc = null;

				string lostText = null;
				string lostDesc = null;
				if(looseSkillsParticle != null)
					looseSkillsParticle.Play ();
				if(looseSkillsParticle != null)
					lostSkillsTextGo.SetActive(true);

				// for first skill lost
				if(system.startWithNrSkills == false 
				   && system.debugReset == false
				   && system.skillJump == false) {
					// JUMP is first in the chain and needs startWithNrSkills, debugReset and
					// skillJump all false. Setting skillJump here also blocks CLIMB for the rest
					// of this call.
					lostSkillsTextGo.SetActive(false);
					lostText = lostSkillsText;
					lostDesc = lostSkillsDescription;

					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "JUMP";
					desc = "against walls to pass gaps";

					gotSkill = true;
					
					system.skillJump = true;
				}

				if(system.skillWallturn == false
				   && gotSkill == false 
				   && system.skillJump == true) {
					// CLIMB needs JUMP, so on a normal run it is granted on the call after JUMP.
					gotSkill = true;

					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "CLIMB";
					desc = "up the wall";
					
					system.skillWallturn = true;
				}

				if(system.skill2Player == false
				   && gotSkill == false 
				   && system.skillJump == false) {
					// HELP FRIENDS needs skillJump false, so it can only be reached when JUMP was
					// skipped because startWithNrSkills or debugReset is set.
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "HELP FRIENDS";
					desc = "Using drone mode\n(2-player support)";

					looseSkillsParticle.Stop();
					lostSkillsTextGo.SetActive(false);
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skill2Player = true;
				}

				if(system.skillPivot == false
				   && gotSkill == false 
				   && system.skillWallturn == true 
				   && system.skillJump == true
				   && system.startWithNrSkills == false
				   && system.debugReset == false) {
					// SURVIVE and BOUNCE test the same flags, so SURVIVE comes first and BOUNCE on
					// a later call.
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "SURVIVE";
					desc = "press LStick to club friends\n(Jesus miracle)";
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skillPivot = true;
				}

				if(system.skillBounce == false
				   && gotSkill == false 
				   && system.skillWallturn == true 
				   && system.skillJump == true
				   && system.startWithNrSkills == false
				   && system.debugReset == false) {
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "BOUNCE";
					desc = "bounce towards reds";
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skillBounce = true;
				}	
				
				if(system.skillSplit == false
				   && gotSkill == false 
				   && system.skillPivot == true 
				   && system.skillWallturn == true) {
					// DIVIDE needs SURVIVE and CLIMB. After it, each skill needs the one before:
					// ATTACK needs DIVIDE, EXPLODE needs ATTACK, GLIDE needs EXPLODE, DASH needs
					// GLIDE, BOUNCUM needs DASH.
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "DIVIDE";
					desc = "Double tap LStick\nto split friends";
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skillSplit = true;
				}	

				if(system.skillShoot == false
				   && gotSkill == false 
				   && system.skillSplit == true
				   && system.startWithNrSkills == false
				   && system.debugReset == false) {
					// ATTACK also hides the lost-skills text and stops its particle.
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "ATTACK";
					desc = "Pressing X button shoots\njust like a paintball";
					
					lostText = null;
					lostDesc = null;

					looseSkillsParticle.Stop();
					lostSkillsTextGo.SetActive(false);
					
					gotSkill = true;
					system.skillShoot = true;
				}

				if(system.skillExplode == false
				   && gotSkill == false 
				   && system.skillShoot == true
				   && system.startWithNrSkills == false
				   && system.debugReset == false) {
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "EXPLODE";
					desc = "Mid air, bounce and\npress X to explode barrels";
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skillExplode = true;
				}

				if(system.skillGlide == false
				   && gotSkill == false 
				   && system.skillExplode == true && system.skillShoot == true
				   && system.startWithNrSkills == false
				   && system.debugReset == false) {
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "GLIDE";
					desc = "Pressing LStick towards forward results\nin flying upwards (gets stressy)";
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skillGlide = true;
				}

				if(system.skillDash == false
				   && gotSkill == false 
				   && system.skillGlide == true
				   && system.startWithNrSkills == false
				   && system.debugReset == false) {
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "DASH";
					desc = "While on ground, bounce friend\ninto global direction";
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skillDash = true;
				}

				if(system.skillBounceStress == false
				   && gotSkill == false 
				   && system.skillDash == true
				   && system.startWithNrSkills == false
				   && system.debugReset == false) {
					tex = skillPicMr.material.mainTexture as Texture2D;
					text = "BOUNCUM";
					desc = "Collect bounce power\nby flying into reds";
					
					lostText = null;
					lostDesc = null;
					
					gotSkill = true;
					system.skillBounceStress = true;
				}

				if(gotSkill == true) {
					skillUnlocked.GetComponent<TextMesh> ().text = text;
					skillDescription.GetComponent<TextMesh> ().text = desc;
					// When a lost-skills text is set, it goes above the skill name, and its
					// description goes below the new one.
					if (lostText != null) {
						lostSkillsTextGo.SetActive (true);
						skillDescription.GetComponent<TextMesh> ().text = desc + "\n" + lostDesc;
						skillUnlocked.GetComponent<TextMesh> ().text = lostText + "\n" + text;
					}

					StartCoroutine (OpenSkillUnlocked (gameObject, tex, 0));
				} else {
					// With nothing left to grant, the popup hides again.
					gameObject.SetActive(false);
					if(looseSkillsParticle != null)
						looseSkillsParticle.Stop ();
				}
			}
		}
	}
}
