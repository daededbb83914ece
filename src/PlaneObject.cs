/*
 * A patrolling helicopter built on SimpleLocomotion that delivers the mass-damper ball. While
 * PreMission, it turns around at its boundary. A tap moves it to OnMission: it pulses its visual
 * scale, stops base motion and tweens to the damper placeholder. There it drops the ball, enabling
 * sway and the wind's damper effect, and then tweens back to its start x. On arrival it resets to
 * PreMission and its start direction, but stays stopped until triggerMotion(true) is called again,
 * as MassDamper does. Layer events move it to the building top and fade its audio in or out.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TouchScript.Gestures;


public class PlaneObject : SimpleLocomotion, IAudioVariable
{
	[StateUUID]
	public int targetLayerIndex;
	[Space(5f)]
	public float offsetWithTopOfBuilding;

	public AddWind windController;

	public GameObject searchLight;

	[Header("placeholder in scene")]
	public GameObject massDamperObjContainer;
	[Header("ball attached to plane")]
	public GameObject damperAttachment;
	public Transform targetDamperBallPos;
	public PendulumSway swayControl;
	public GameObject planeObjVisualContainer;

	private BuildingEnums.MissionState currentState;
	private Vector3 startPos;


	private AudioVariableInfo damperSnapAudio;

	
	private AudioSource planeAudioSource;
	private Coroutine volumeFade;

	public override void Update () 
	{
		base.Update ();
		// The search light is lit only while base-class motion is on.
		searchLight.SetActive(isInMotion);
	}

	protected override void actionOnOutOfRange()
	{
		// Only the patrol turns around; during OnMission or PostMission, crossing the boundary
		// leaves the direction alone.
		if(currentState == BuildingEnums.MissionState.PreMission)
			switchDirection();
	}

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		// Registered by reference with a starting value of 0; dropMassDamper pulses it when the
		// ball is released.
		master.registerAudioVariable("Mass Damper Snaps", ref damperSnapAudio, 0f);
	}

    //this function deliberately hard-codes building height by changing offset with the top of the building in inspector
    public virtual void setHeight()
    {
        float newHeight = BuildingGenerator.sharedInstance.TopFloorWorldPositionY + offsetWithTopOfBuilding;// mean the height added the gameobject is high above the top floor
        // Only y changes: a top floor at 40 with an offset of 5 puts the plane at y = 45.
        transform.position = new Vector3(transform.position.x, newHeight, transform.position.z);
    }
	protected virtual void actionOnTap()
	{
		if(currentState == BuildingEnums.MissionState.PreMission)	//our plane object only delivers the mass damper when it is on premission
		{
			// The state changes at once, so taps that come during delivery or return are ignored.
			currentState = BuildingEnums.MissionState.OnMission;
			if(planeObjVisualContainer != null)
			{
				Vector3 origScale = planeObjVisualContainer.transform.localScale;
				// Keeps the facing sign: a negative x scale pulses to (-1.2, 1.2, 1.2), then
				// tweens back to the original scale over 1 second.
				float magicValue = Mathf.Sign(planeObjVisualContainer.transform.localScale.x);
				
				float newScale = 1.2f * magicValue;
				planeObjVisualContainer.transform.DOScale(new Vector3(newScale,1.2f,1.2f),
				                                          0.5f).OnComplete(()=>{
					planeObjVisualContainer.transform.DOScale(origScale,1f);
				});
			}
			deliverMassDamper();
		}
	}
	
	/// <summary>
	/// Any running fade is stopped before a new one starts, so two coroutines never write the
	/// volume together. Fades only happen while the plane is moving.
	/// </summary>
	protected virtual void HandleLayerEnabled(int index)
	{
		if(index == targetLayerIndex)
		{
			setHeight();
			if(isInMotion && planeAudioSource.volume < 1f)
			{
				if(volumeFade != null)
					StopCoroutine(volumeFade);
				volumeFade = StartCoroutine(fadeVolume(true));
			}
		} else {
			if(isInMotion && planeAudioSource.volume > 0f)
			{
				if(volumeFade != null)
					StopCoroutine(volumeFade);
				volumeFade = StartCoroutine(fadeVolume(false));
			}
		}
	}

	private void deliverMassDamper()
	{
		// Stops the translation in SimpleLocomotion.Update so that the DOTween move alone controls
		// the position.
		triggerMotion(false);
		
		Vector3 targetPosition = massDamperObjContainer.transform.position;
		bool isGoingRightwards = (targetPosition.x - transform.position.x) > 0 ? true : false;
		
		// Turns to face the target: a target to the right while direction is -1 flips the
		// direction.
		if(isGoingRightwards && currentDirection == -1 || !isGoingRightwards && currentDirection == 1)
		{
			switchDirection();
		}
		
		transform.DOMove(targetPosition,2.5f).SetEase(Ease.InOutSine).OnComplete(()=>{
			dropMassDamper();
			
			// Goes back to the starting x at its current height, with z set to 0.
			Vector3 backToStartPos = new Vector3(startPos.x,transform.position.y,0f);
			
			bool isTravellingRightwards = (backToStartPos.x - transform.position.x) > 0 ? true : false;
			
			if(currentDirection == -1 && isTravellingRightwards|| currentDirection == 1 && !isTravellingRightwards)
			{
				switchDirection();
			}
			
			transform.DOMove(backToStartPos,4f).SetEase(Ease.InOutSine).OnComplete(()=>{
				// PostMission lasts only until resetInteraction, which sets PreMission again right
				// away.
				currentState = BuildingEnums.MissionState.PostMission;
				resetInteraction();
			});
		});
	}

	void dropMassDamper()
	{
		damperAttachment.transform.position = targetDamperBallPos.position;
		// Detaching the ball from the plane keeps it from following the helicopter on the return
		// trip.
		damperAttachment.transform.parent = null;
		swayControl.enableSwayMotion(true);
        windController.enableMassDamperEffect(true);

		// Skips the snap sound if the audio variable was never set.
		if(damperSnapAudio != null)
		{
			damperSnapAudio.pulseValue(1f);
		}
	}

	void resetInteraction()
	{
		// Restores the start direction and an absolute rotation, undoing any flips made during
		// delivery.
		setToStartDirection();
		currentState = BuildingEnums.MissionState.PreMission;
	}

	public override void Start()
	{
		base.Start ();
		// Recorded at Start; only its x is used on the return trip, so later setHeight changes
		// don't matter.
		startPos = transform.position;
		planeAudioSource = GetComponent<AudioSource>();
	}

	public void OnTap(TapGesture gesture)
	{
		actionOnTap();
	}

	public void OnEnable()
	{
		BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;
	}
	
	public void OnDisable()
	{
		BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
	}

	/// <summary>
	/// Moves the volume by deltaTime each frame, so a full fade takes about 1 second, and 0.4 to 1
	/// takes about 0.6 seconds.
	/// </summary>
	IEnumerator fadeVolume(bool toFadeIn)
	{
		if(planeAudioSource != null)
		{
			float targetVol = toFadeIn? 1f : 0f;
			
			if(toFadeIn)
			{
				float i = planeAudioSource.volume;
				while(i < targetVol)
				{
					i += Time.deltaTime;
					// The source is checked again after each frame wait, because it may be
					// destroyed while the coroutine is running.
					if(planeAudioSource != null)
					{
						planeAudioSource.volume = i;
					}
					yield return new WaitForEndOfFrame();
				}
			} else {
				float i = planeAudioSource.volume;
				while(i > targetVol)
				{
					i -= Time.deltaTime;
					if(planeAudioSource != null)
					{
						planeAudioSource.volume = i;
					}
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}
}
