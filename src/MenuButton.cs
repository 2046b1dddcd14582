/*
 * Drives one menu button from press to action. Activated stores the controls and, while
 * mainCameraUse.ActivatedButton is clear, sets it and runs PressButton, which nudges the button
 * and calls Released(true) after 0.5 s; a few overlay types release at once. Released plays the
 * end sound, toggles the master volume for toggleAudio, and hands a MenuControls value to the
 * Action1 that Button.ButtonTypeConverter returns, repeating this through DeleteAudioPps after t
 * seconds. Reposition separately aligns the button's child mesh to an edge or corner of the active
 * camera's viewport.
 */
using UnityEngine;
using System.Collections;

public class MenuButton : MonoBehaviour
{
	private const float		mainCamLevelOffestY169	=	85f;
	
	public	ButtonType				button;
	public	StatsEnum				statsButtonType;
	public	Transform				objToAnimation;
	public	AudioClip				startPressedSound;
	public	AudioClip				endPressedSound_active;
	public	AudioClip				endPressedSound_cancel;
	[SerializeField]
	public	Sound.BrividorAudioSettings	audioSettings;
	public	bool					alwaysInFront;
	
	public	enum ButtonType
	{
		goToLevelScreen,
		goToSocialScreen,
		goToSettingsScreen,
		goToTitleScreen,
		goToCreditScreen,
		goToCreditFullScreen,
		toggleAudio,
		goToFacebook,
		goToTwitter,
		goToRateApp,
		showMissions,
		closeMission,
		startLevel,
		rateAppNow,
		rateAppLater,
		rateAppNever,
		justLoadScene,
		closeSkillPopup,
		blockInput,
		skillbar,
		justAlign,
		changeControls,
		gyro,
		touch,
		controller,
		removeOverlay,
		navelHomepage,
		globosomeHomepage,
		statsText,
		chartboost,
		gameCenter
	}
	
	private ButtonState state;
	/// <summary>
	/// Set on an activated release and by the justLoadScene and touch presses; a justLoadScene
	/// release that arrives while it is clear is dropped.
	/// </summary>
	private bool doingButtonStuff;
	
	private MenuControls controller;
	
	
	private bool levelAvailable;
	
	private int levelAddition;
	
	private GameObject missionOverlay;

	private int toggleAudioDeletePps;
	public Texture2D muteTexture;
	public Texture2D unMuteTexture;
	
	private Transform tr;

	public	enum ButtonState
	{
		none,
		play,
		cancel,
		stop,
		active
	}

	// this enum should match all button types in OneFingerControl.
	public	enum StatsEnum
	{
		overallPlaytime, distanceRolled, clonesCreated, timesJumped, platsEaten, debrisCreated, distanceInAir, diedSpikePlant, diedStone, diedFell, seedsPlanted,
		timesHopped, ratedApp, checkpointsUsed, missionsSolved, distancePushed, biggestSwarm, buttonsPressed, none = 100
	}

	public	enum PositionRelation
	{
		left, topLeft, top, topRight, right, rightBottom, bottom, bottomLeft, fixedPosition
	}
	
	public	PositionRelation relativePosition	=	PositionRelation.fixedPosition;
	public	int depthLayer	=	0;

	public void Reposition()
	{
		tr	=	transform;
		
		Camera			cam			=	mainCameraUse.ActiveCam;
		Camera			camOrtho	=	cam.GetComponent<Camera>();
		GameObject		child		=	gameObject.transform.GetChild(0).gameObject;
		
		Renderer	r			=	child.GetComponent<Renderer>();    // for broader buttons, second object is the available mesh with objects
		
		// meshes can have a negative scaling
		Vector3	vec;
		Vector3	shift;
		Rect	rect;
		
		switch(relativePosition)
		{
			case PositionRelation.left:
				rect	=	camOrtho.rect;
				// Each case takes the bounds edge that faces its screen side, or the opposite edge
				// when that axis is negatively scaled, with z fixed at 10. It then shifts the
				// button by the gap between that edge and the viewport edge turned into world
				// space.
				vec	=	new Vector3(transform.localScale.x < 0 ? r.bounds.max.x : r.bounds.min.x, 0.5f * (r.bounds.min.y + r.bounds.max.y), 10);
				
				shift	=	cam.ScreenToWorldPoint(new Vector3(rect.xMin * Screen.width, 0, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift;
				break;
			case PositionRelation.topLeft:
				rect	=	camOrtho.rect;
				vec	=	new Vector3(transform.localScale.x < 0 ? r.bounds.max.x : r.bounds.min.x,
						transform.localScale.y < 0 ? r.bounds.min.y : r.bounds.max.y, 10);
				shift	=	cam.ScreenToWorldPoint(new Vector3(rect.xMin * Screen.width, rect.yMax * Screen.height, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift + Vector3.forward * depthLayer;
				break;
			case PositionRelation.top:
				rect	=	camOrtho.rect;
				vec	=	new Vector3(0.5f * (r.bounds.min.x + r.bounds.max.x),
						transform.localScale.y < 0 ? r.bounds.min.y : r.bounds.max.y, 10);
				shift	=	cam.ScreenToWorldPoint(new Vector3(0, rect.yMax * Screen.height, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift + Vector3.forward * depthLayer;
				break;
			case PositionRelation.topRight:
				rect	=	camOrtho.rect;
				vec	=	new Vector3(transform.localScale.x < 0 ? r.bounds.min.x : r.bounds.max.x,
						transform.localScale.y < 0 ? r.bounds.min.y : r.bounds.max.y, 10);
				shift	=	cam.ScreenToWorldPoint(new Vector3(rect.xMax * Screen.width, rect.yMax * Screen.height, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift + Vector3.forward * depthLayer;
				break;
			case PositionRelation.right:
				rect	=	camOrtho.rect;
				vec	=	new Vector3(transform.localScale.x < 0 ? r.bounds.min.x : r.bounds.max.x,
						0.5f * (r.bounds.min.y + r.bounds.max.y), 10);
				shift	=	cam.ScreenToWorldPoint(new Vector3(rect.xMax * Screen.width, 0, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift + Vector3.forward * depthLayer;
				break;
			case PositionRelation.rightBottom:
				rect	=	camOrtho.rect;
				vec	=	new Vector3(transform.localScale.x < 0 ? r.bounds.min.x : r.bounds.max.x,
						transform.localScale.y < 0 ? r.bounds.max.y : r.bounds.min.y, 10);
				shift	=	cam.ScreenToWorldPoint(new Vector3(rect.xMax * Screen.width, rect.yMin * Screen.height, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift + Vector3.forward * depthLayer;
				break;
			case PositionRelation.bottom:
				rect	=	camOrtho.rect;
				vec	=	new Vector3(0.5f * (r.bounds.min.x + r.bounds.max.x),
						transform.localScale.y < 0 ? r.bounds.max.y : r.bounds.min.y, 10);
				shift	=	cam.ScreenToWorldPoint(new Vector3(0, rect.yMin * Screen.height, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift + Vector3.forward * depthLayer;
				break;
			case PositionRelation.bottomLeft:
				rect	=	camOrtho.rect;
				vec	=	new Vector3(transform.localScale.x < 0 ? r.bounds.max.x : r.bounds.min.x,
						transform.localScale.y < 0 ? r.bounds.max.y : r.bounds.min.y, 10);
				shift	=	cam.ScreenToWorldPoint(new Vector3(rect.xMin * Screen.width, rect.yMin * Screen.height, cam.nearClipPlane)) - vec;
				tr.localPosition	=	tr.position + shift + Vector3.forward * depthLayer;
				break;
		}
		// Every non-fixed button gets depthLayer added to z here as well; of the cases above, only
		// left had not already added it.
		if(relativePosition != PositionRelation.fixedPosition)
		{
			transform.localPosition	+=	Vector3.forward * depthLayer;
		}
	}
	
	public void InvokeButton()
	{
		// Activates with keyboard controls and releases at once as a cancel; if the press
		// coroutine was started, its Released(true) follows 0.5 s later.
		Activated(new MenuControls(MenuControls.Type.keyboard, MenuControls.ControllerType.none));
		Released();
	}

	private void WriteStatsToText()
	{
	}
	
	public void Pressed()
	{
		if(startPressedSound != null	&&	button != ButtonType.statsText)
		{
			mainCameraUse.System.sound.GLBMPlaySound(startPressedSound);
		}
	}

	IEnumerator PressButton(float t)
	{
		// Moves the button up by t and by minus t on z (0.5 each here) before releasing.
		gameObject.transform.localPosition	+=	new Vector3(0, 1, -1) * t / 1;
		yield return	new WaitForSeconds(t);
		
		Released(true);
	}
	
	
	
	public void Released(bool activatedButton = false)
	{
		Transform		camTr			=	mainCameraUse.ActiveCam.transform;
		Camera			cam				=	mainCameraUse.ActiveCam.GetComponent<Camera>();
		
		Vector3[]		oldPositions	=	new Vector3[]
		{
			gameObject.transform.localPosition,
			objToAnimation.localPosition
		};
		Vector3[]		newPositions;
		
		float			t				=	0.2f;
		// camPos is 0.8 along the camera's up, lowered by the orthographic size minus 3.5: size 5
		// gives 0.8 - 1.5 = -0.7 for an unrotated camera.
		Vector3			camPos			=	camTr.InverseTransformDirection(Vector3.up) * 0.8f;
		Vector3			objPos			=	objToAnimation.localPosition;
		
		Debug.Log("y169");
		camPos			-=	camTr.InverseTransformDirection(Vector3.up) * (cam.orthographicSize - 3.5f);
		
		// Only a button lying in the one-unit band above camPos.y gets target positions at that
		// height.
		if(gameObject.transform.localPosition.y > camPos.y && gameObject.transform.localPosition.y < camPos.y + 1)
		{
			newPositions		=	new	Vector3[2]
			{
				new Vector3(gameObject.transform.localPosition.x, camPos.y, gameObject.transform.localPosition.z),
				new Vector3(objPos.x, camPos.y, gameObject.transform.localPosition.z)
			};
			
			// t is the time to cover the distance at one unit per second, as the press moves.
			t		=	Vector3.Distance(newPositions[0], oldPositions[0]);
		}

		if(button == ButtonType.justLoadScene && activatedButton && !doingButtonStuff)
		{
			// A justLoadScene release that the press did not flag ends here with no sound and no
			// action.
			activatedButton	=	false;
			return;
		}
		// End sounds play only when both clips are set.
		if(endPressedSound_active != null && endPressedSound_cancel != null && button != ButtonType.statsText)
		{
			if(activatedButton)
				mainCameraUse.System.sound.GLBMPlaySound(endPressedSound_active);
			else
				mainCameraUse.System.sound.GLBMPlaySound(endPressedSound_cancel);
		}
		
		if(activatedButton)
		{
			doingButtonStuff	=	true;
			if(t != 0	&&	button != ButtonType.statsText)
			{
				// With a t other than zero, DeleteAudioPps sends the action again after t seconds,
				// with mouse controls.
				StartCoroutine(DeleteAudioPps(t));
			}
			
			if(button == ButtonType.toggleAudio)
			{
				// A volume equal to the configured one means sound is on, so this mutes; any other
				// value restores the configured volume.
				if(Sound.AudioBanks.MasterVolume == audioSettings.masterVolume)
				{
					Sound.AudioBanks.MasterVolume	=	0.0f;
					gameObject.GetComponent<Renderer>().material.mainTexture	=	muteTexture;
				}
				else
				{
					Sound.AudioBanks.MasterVolume	=	audioSettings.masterVolume;
					gameObject.GetComponent<Renderer>().material.mainTexture	=	unMuteTexture;
				}
			}
			
		}
		
		Action1		actionToSend		=	Button.ButtonTypeConverter(button);
		if(activatedButton)
		{
			// the level start hands on the controls that activated it
			MenuControls	controller	=	button == ButtonType.startLevel ? this.controller : new MenuControls();
		
			if(button != ButtonType.startLevel)
			{
				// Other activated buttons always report mouse controls.
				controller.type			=	MenuControls.Type.mouse;
				controller.controllerType=	MenuControls.ControllerType.none;
			}
			
			actionToSend.Value			=	controller;
		}
		else
		{
			MenuControls	controller	=	new MenuControls();
			// A cancel release reports mouse only for goToLevelScreen and closeMission, and none
			// for the rest.
			controller.type			=	button == ButtonType.goToLevelScreen	||	button == ButtonType.closeMission
					? MenuControls.Type.mouse : MenuControls.Type.none;
			controller.controllerType=	MenuControls.ControllerType.none;

			actionToSend.Value			=	controller;
		}
	}
	
	public void Activated(MenuControls contr)
	{
		controller	=	contr;
		if(button == ButtonType.blockInput)
		{
			// ActivatedButton is a shared gate: it is set here and not cleared in this class, so
			// presses of any button wait until other code clears it.
			if(!mainCameraUse.ActivatedButton)
			{
				mainCameraUse.ActivatedButton	=	true;
				StartCoroutine(PressButton(0.5f));
			}
			return;
		}
		// && binds tighter than ||. The mission buttons release at once only when a mission
		// overlay is present, while the popup and overlay closers always do, whatever the gate's
		// state.
		if((button == ButtonType.closeMission || button == ButtonType.showMissions) && missionOverlay != null ||
			button == ButtonType.closeSkillPopup || button == ButtonType.removeOverlay)
		{
			Released(true);
		}
		else if(button == ButtonType.justLoadScene && !mainCameraUse.ActivatedButton || !mainCameraUse.ActivatedButton && button == ButtonType.touch)
		{
			// doingButtonStuff lets the later Released(true) pass the justLoadScene check.
			doingButtonStuff	=	true;
			mainCameraUse.ActivatedButton	=	true;
			StartCoroutine(PressButton(0.5f));
		}
		else if(!mainCameraUse.ActivatedButton)
		{
			mainCameraUse.ActivatedButton	=	true;
			StartCoroutine(PressButton(0.5f));
		}
	}
	
	IEnumerator DeleteAudioPps(float t)
	{
		yield return	new WaitForSeconds(t);
		
		Action1		actionToSend		=	Button.ButtonTypeConverter(button);
		MenuControls	controller	=	new MenuControls();
		controller.type			=	MenuControls.Type.mouse;
		controller.controllerType	=	MenuControls.ControllerType.none;
		actionToSend.Value			=	controller;
		
		toggleAudioDeletePps		=	-1;
	}
}
