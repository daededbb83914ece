/*
 * Moves a Rigidbody2D across a bounded area with a steady relative impulse, pushes it back toward
 * a height band when it leaves it, and loops it once it passes an x threshold beyond the far edge,
 * either by turning around or by jumping back to its spawn x. Awake caches state and freezes
 * physics, the building-bounds event sets the spawn x and first threshold, and Start waits
 * startDelay before releasing physics. From then on FixedUpdate drives the forces, the threshold
 * check and the flight timer. Tap and pan handlers nudge or drag it, and subclasses hook in
 * through the protected virtual action methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


[RequireComponent(typeof(Rigidbody2D))]
public class FlyingObject : MonoBehaviour, IAudioVariable
{
	//constants

	const float forceScalar = 0.01f;
	/// <summary>
	/// Base correction force, scaled linearly by how far outside the band the object is; below the
	/// band pushes harder than above.
	/// </summary>
	const float forceAddedWhenObjectIsBelowHeightLimit = 8000f;
	const float forceAddedWhenObjectIsAboveHeightLimit = 2000f;
	/// <summary>
	/// Distances at which the correction equals its base force; past them the force keeps growing,
	/// since forceToAddWhenOutofHeightRange does not clamp.
	/// </summary>
	const float maxDiffBelowMinHeightDefaultObject = 1.5f;
	const float maxDiffAboveMaxHeight = 3f;

	/// <summary>
	/// Rate per second for post-drag velocity recovery and for following a pan; with a 0.02 s step
	/// it gives a lerp factor of 0.8.
	/// </summary>
	const float speedLerpPostDrag = 40f;
	/// <summary>
	/// Subtracted from the tallest building height to get the lowest Y a pan may reach.
	/// </summary>
	const float bounceUpForceExtraDistanceFromBuilding = 1.5f;

    public enum FlyingObjectType { Other, Helicopter, Blimp, Plane };

    //exported
    [Header("Constant force")]
    public Vector2 moveImpulse = new Vector2(-100f, 0f);
    /// <summary>
    /// minMaxHeight.x is the lowest and .y the highest allowed Y; Awake clamps the start position
    /// 0.5 inside it.
    /// </summary>
    [Header("Height constraints")]
    [Space(10)]
    public Vector2 minMaxHeight = new Vector2(5f, 10f);

    /// <summary>
    /// Taps add impulse only while horizontal speed is below maxSpeedX.
    /// </summary>
    [Header("Speed constraints")]

    public float maxSpeedX = 0.3f;
    /// <summary>
    /// Period over which the y-force curve is sampled; multiplied by the building multiplier each
    /// time bounds arrive.
    /// </summary>
    [HideUnlessAttribute("varyYForceOverTime", false)]
    public float benchmarkFlightDuration = 5f;
    /// <summary>
    /// If .y is above zero, each loop waits a random time in this range, frozen, before resetting.
    /// </summary>
    public Vector2 delayBeforeResetMinMax = new Vector2(0f, 0f);

    [Space(10)]
    public bool respondToTap = true;
    /// <summary>
    /// The x part is applied along the current travel direction, the y part as given.
    /// </summary>
    [HideUnlessAttribute("respondToTap", false)]
    public Vector2 forceAddOnTap = new Vector2(10f, 0f);

    [Space(10)]
    public bool respondToDrag = true;

    public LoopStyle loopStyle;
  
    /// <summary>
    /// Applied once in Start when either component is nonzero.
    /// </summary>
    public Vector2 startVelocity;

    public bool resetYPosWhenTurnAround;
    [HideUnlessAttribute("resetYPosWhenTurnAround", false)]
    public bool addRandomnessToYWhenReset;
    public bool velocityBoostWhenTurnAround;

    /// <summary>
    /// When false, post-drag recovery also pulls vertical velocity to 0.
    /// </summary>
    [Header("Whether we want to retain that y vel.e.g.balloon")]
    public bool hasYVelocity;
    /// <summary>
    /// Spawn x lies this far outside the edge opposite the travel direction.
    /// </summary>
    [Header("how far to spawn outside of edge, for size of obj reason or special reason e.g. balloon")]
    [Range(0f, 300f)]
    public float xSpawnDistanceFromBoundary;
    /// <summary>
    /// Random range of how far past the far edge the loop threshold lies.
    /// </summary>
    [Header("how far to Respawn outside of edge")]
    public Vector2 xRespawnDistanceFromBoundary;

    [Header("Will min height get override by tallest building Y?")]
    public bool noLowerThanBuilding;

    /// <summary>
    /// When set, the curve value at the normalized flight time replaces moveImpulse.y on every
    /// physics step.
    /// </summary>
    public bool varyYForceOverTime;
	public RangeCurve yForceOverCourse;

    [HideUnlessAttribute("respondToDrag", false)]
    public bool hoversAfterDrag;
    [HideUnlessAttribute("respondToDrag", false)]
    public bool cannotPanBelowMinHeight;

    [Space(5)]
    public GameObject[] visualsToRotateOnFlip;

    //hidden from inspector

    public Rigidbody2D rigidbodyCompt;
    public CONTENT_EnableParticle enableParticles;
    /// <summary>
    /// FlyingObjectsManager sets startDelay to zero for objects with this flag.
    /// </summary>
    public bool isDebug;

    /// <summary>
    /// Spawn-time position; its Y is reused when resetting.
    /// </summary>
    Vector2 initialPosition;
    /// <summary>
    /// Its x magnitude is reapplied with the current direction after each loop, and its x sign
    /// picks the start edge.
    /// </summary>
    Vector2 origMoveImpulse;
    /// <summary>
    /// Target velocity for the recovery that follows a drag; strong taps also overwrite it.
    /// </summary>
    Vector2 velocityBeforeDrag;

    /// <summary>
    /// -1 while moving toward lower x, +1 toward higher x.
    /// </summary>
    int currentDirection = -1;
    /// <summary>
    /// X the object must pass in its travel direction to trigger a loop.
    /// </summary>
    float xLoopThreshold;
    float xSpawn;
    float currentTimeInFlight;
    float minHeightForPan;
    protected float maxDiffBelowMinHeight;

    /// <summary>
    /// Includes this object's own body, since GetComponentsInChildren also searches the object
    /// itself.
    /// </summary>
    private Rigidbody2D[] childBodies = new Rigidbody2D[0];

    /// <summary>
    /// Seconds Start waits before physics is released; FlyingObjectsManager writes it in its Awake,
    /// before Start reads it.
    /// </summary>
    [ReadOnly]
    public float startDelay = 1f;
    public bool setKinematicOnAwake = true;
    public FlyingObjectType flyingObjType;
    bool isDragging;
    /// <summary>
    /// Set when the threshold is passed; blocks further checks until the reset completes.
    /// </summary>
    bool hasReachedBoundary;
    /// <summary>
    /// Gates all propulsion and the flight timer; false until Start's delay ends and again while a
    /// delayed reset waits.
    /// </summary>
    bool hasStartedMovement;
    /// <summary>
    /// Once true, FixedUpdate keeps easing velocity toward the pre-drag velocity until the next
    /// reset.
    /// </summary>
    bool hasStartedDrag;
    Bounds panZoomBounds;

    #region Audio variables
    //Audio Variables
    AudioVariableInfo tapPlaneAudio;
    AudioVariableInfo tapBlimpAudio;
    AudioVariableInfo tapHelicopterAudio;
    #endregion

    public virtual void Awake()
    {
        if (rigidbodyCompt == null)
            rigidbodyCompt = GetComponent<Rigidbody2D>();

        childBodies = GetComponentsInChildren<Rigidbody2D>();
        initialPosition = transform.position;
        origMoveImpulse = moveImpulse;
        // An impulse x of exactly 0 counts as moving right.
        currentDirection = origMoveImpulse.x < 0f ? -1 : 1;

        clampYToMinMax();
        if (setKinematicOnAwake)
            setKinematic(true);

        maxDiffBelowMinHeight = maxDiffBelowMinHeightDefaultObject;

        // Planes switch themselves off at load and stay inactive until enabled elsewhere.
        if (flyingObjType == FlyingObjectType.Plane)
        {
            gameObject.SetActive(false);
        }
        noLowerThanBuilding = false;
    }

    /// <summary>
    /// Example: with band (5, 10), y = 3 moves to 5.5 and y = 12 moves to 9.5.
    /// </summary>
    void clampYToMinMax()
    {
        //keep the object in the height range
        Vector3 position = transform.position;
        if (position.y < minMaxHeight.x)
        {
            transform.position = new Vector3(position.x, minMaxHeight.x + 0.5f, position.z);
        }
        else if (position.y > minMaxHeight.y)
        {
            transform.position = new Vector3(position.x, minMaxHeight.y - 0.5f, position.z);
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(startDelay);

        hasStartedMovement = true;
        setKinematic(false);

        if (startVelocity.x != 0f || startVelocity.y != 0f)
        {
            rigidbodyCompt.velocity = startVelocity;
        }
    }

    public void FixedUpdate()
    {
        // While dragged no forces apply, but the boundary check below still runs.
        if (!isDragging)
        {
            if (hasStartedMovement)
            {
                if (varyYForceOverTime)
                {
                    // 0 at the start of each benchmark period, near 1 at its end.
                    float normalizedTimeInFlight = currentTimeInFlight / benchmarkFlightDuration;
                    float yForce = yForceOverCourse.EvaluateNoLerp(normalizedTimeInFlight);
                    moveImpulse.y = yForce;
                }

                // Relative force, so it follows the object's rotation; multiplying by mass makes
                // the speed change independent of mass. Example: impulse (-100, 0) with a 0.02 s
                // step changes velocity by -100 × 0.02 × 0.01 = -0.02 per step.
                rigidbodyCompt.AddRelativeForce(moveImpulse * rigidbodyCompt.mass * Time.fixedDeltaTime * forceScalar, ForceMode2D.Impulse);
                if (hasStartedDrag)
                {
                    // If the remembered x velocity points against the current direction, its
                    // magnitude is kept and its sign flipped; e.g. direction -1 and remembered 0.4
                    // gives -0.4.
                    bool directionChangedPostDrag = currentDirection * velocityBeforeDrag.x < 0;
                    float postDragMag = currentDirection * Mathf.Abs(velocityBeforeDrag.x);
                    float finalVelOnX = directionChangedPostDrag ? postDragMag : velocityBeforeDrag.x;
                    float finalVelOnY = hasYVelocity ? rigidbodyCompt.velocity.y : 0f;
                    Vector2 newVelocity = new Vector2(finalVelOnX, finalVelOnY);

                    // The factor 40 × fixedDeltaTime reaches 1 at steps of 0.025 s or more, where
                    // velocity snaps to the target.
                    rigidbodyCompt.velocity = Vector2.Lerp(rigidbodyCompt.velocity, newVelocity, speedLerpPostDrag * Time.fixedDeltaTime);

                }

                if (transform.position.y < minMaxHeight.x)
                {
                    // Example: min 5, y 4.25, maxDiff 1.5 gives 0.75 / 1.5 × 8000 = 4000, then
                    // times fixedDeltaTime.
                    float forceAddedToGetAboveMin = forceToAddWhenOutofHeightRange(transform.position.y, minMaxHeight.x, maxDiffBelowMinHeight, forceAddedWhenObjectIsBelowHeightLimit);
                    rigidbodyCompt.AddForce(new Vector2(0f, forceAddedToGetAboveMin) * Time.fixedDeltaTime, ForceMode2D.Force);
                }
                else if (transform.position.y > minMaxHeight.y)
                {
                    float forceAddedToGetBelowMax = forceToAddWhenOutofHeightRange(transform.position.y, minMaxHeight.y, maxDiffAboveMaxHeight, forceAddedWhenObjectIsAboveHeightLimit);
                    rigidbodyCompt.AddForce(new Vector2(0f, -1f * forceAddedToGetBelowMax) * Time.fixedDeltaTime, ForceMode2D.Force);
                }
            }
        }
        //Reset or skip flight
        if (!hasReachedBoundary)
        {
            bool hasReachedDestination; 
            if (currentDirection < 0)
            {
              
                hasReachedDestination = transform.position.x < xLoopThreshold;
            }
            else
            {
                hasReachedDestination = transform.position.x > xLoopThreshold;
            }

            if (hasReachedDestination)
            {
                // Stopping movement here keeps a delayed reset from propelling the object while it
                // waits.
                hasReachedBoundary = true;
                hasStartedMovement = false;

                // A .y of 0 or less skips the delay and resets in the same step.
                if (delayBeforeResetMinMax.y > 0f)
                {
                    StartCoroutine(resetFlightWithDelay(UnityEngine.Random.Range(delayBeforeResetMinMax.x, delayBeforeResetMinMax.y)));
                }
                else
                {
                    resetFlight();
                }
            }
        }

        if (hasStartedMovement)
        {
            // The timer climbs while below the benchmark and drops to 0 on the step after passing
            // it, so the y-force curve repeats each period.
            if (currentTimeInFlight < benchmarkFlightDuration)
            {
                currentTimeInFlight += Time.fixedDeltaTime;
            }
            else if(currentTimeInFlight > benchmarkFlightDuration)
            {
                currentTimeInFlight = 0.0f;
            }
        }
    }

    private void setKinematic(bool toBeKinematic)
    {
        if(rigidbodyCompt != null)
        {
            rigidbodyCompt.isKinematic = toBeKinematic;
        }

        for (int i = 0; i < childBodies.Length; i++)
            childBodies[i].isKinematic = toBeKinematic;
    }

    IEnumerator resetFlightWithDelay(float delay)
    {
        // Freezes the object during the wait; physics is released just before resetFlight.
        setKinematic(true);
        yield return new WaitForSeconds(delay);
        setKinematic(false);
        resetFlight();
    }

    void resetFlight()
    {
        // Keeps direction and threshold, only moving back to the spawn x at the initial Y.
        if (loopStyle == LoopStyle.ResetToSpawnPos)
        {
            transform.position = new Vector2(xSpawn, initialPosition.y);
            
        }
	    else if (loopStyle == LoopStyle.TurnAround)
	    {
		    // Turning around flips direction and draws a new threshold beyond the opposite edge.
		    currentDirection *= -1;

		    xLoopThreshold = nextLoopThreshold(currentDirection, panZoomBounds, xRespawnDistanceFromBoundary);

		    if (visualsToRotateOnFlip.Length > 0)
		    {
			    for (int i = 0; i < visualsToRotateOnFlip.Length; i++)
			    {					
				    if (visualsToRotateOnFlip[i].transform.localRotation.y == 180f)
				    {
					    visualsToRotateOnFlip[i].transform.Rotate(new Vector3(0f , -180f, 0f));
				    }
				    else
				    {
					    visualsToRotateOnFlip[i].transform.Rotate(new Vector3(0f , 180f, 0f));
				    }
			    }
		    }
			
		    if(resetYPosWhenTurnAround)
		    {
			    // Optional offset of up to half a unit either way, then clamped into the band.
			    float newY = addRandomnessToYWhenReset ? initialPosition.y + UnityEngine.Random.Range(-0.5f, 0.5f) : initialPosition.y;
			    transform.position = new Vector3(transform.position.x, newY, 0f);
				clampYToMinMax();
		    }			
	    }           

        // Restores the original speed in the current direction; e.g. original (-100, 0) with
        // direction +1 gives (100, 0). Y returns to the original until the curve overwrites it.
        moveImpulse = new Vector2((float)currentDirection * Mathf.Abs(origMoveImpulse.x), origMoveImpulse.y);
        rigidbodyCompt.velocity = Vector2.zero;
        if (velocityBoostWhenTurnAround)
        {
            // Starts at 0.3 along the new direction instead of from rest.
            rigidbodyCompt.velocity = new Vector2(currentDirection*0.3f, 0f);
        }

        hasReachedBoundary = false;
        hasStartedMovement = true;
        // Clearing the drag flag ends post-drag recovery.
        hasStartedDrag = false;
        // Subclass hook, called after position, direction and velocity are reset.
        actionOnResetFlight();
    }
    protected virtual void actionOnResetFlight() { }
    /// <summary>
    /// Linear in distance and unclamped: twice maxDiff gives twice maxForce.
    /// </summary>
    float forceToAddWhenOutofHeightRange(float currentPosY, float targetY, float maxDiff, float maxForce)
    {
        float yDistance = Mathf.Abs(targetY - currentPosY);
        float normalizedYDistance = yDistance / maxDiff;
        float forceToAdd = normalizedYDistance * maxForce;

        return forceToAdd;
    }
    /// <summary>
    /// Edge in the travel direction plus a random extra distance beyond it; e.g. bounds -10..10,
    /// direction -1 and range (2, 4) give a threshold between -14 and -12.
    /// </summary>
    float nextLoopThreshold(int currentDirection, Bounds panBounds, Vector2 respawnDistanceFromEdge)
    {
        float edgeX = currentDirection > 0 ? panBounds.max.x : panBounds.min.x;
        float nextThreashold = edgeX + currentDirection * UnityEngine.Random.Range(respawnDistanceFromEdge.x, respawnDistanceFromEdge.y);

        return nextThreashold;
    }
    public void OnEnable()
    {
        // Bounds and the spawn position arrive only through this event while enabled.
        MinatureBuildingDeserializer.MiniBuildingsDeserialized += HandlePanZoomBoundsSetEvent;
    }

    public void OnDisable()
    {
        MinatureBuildingDeserializer.MiniBuildingsDeserialized -= HandlePanZoomBoundsSetEvent;

    }

    void HandlePanZoomBoundsSetEvent(Bounds bounds, float numBuildingsMultiplier, float highestY)
    { 
        panZoomBounds = bounds;
		// Uses the original impulse rather than currentDirection, so it reflects the configured
		// start direction.
		int startSign = (int)Mathf.Sign(origMoveImpulse.x);
        xLoopThreshold = nextLoopThreshold(startSign, panZoomBounds, xRespawnDistanceFromBoundary);

	    float startSpawnEdge = startSign > 0 ? bounds.min.x : bounds.max.x;
		// Example: moving left with max x 10 and distance 2 gives a spawn x of 12.
		xSpawn = startSpawnEdge + (-1 * startSign * Mathf.Abs(xSpawnDistanceFromBoundary));
	    transform.position = new Vector3(xSpawn, transform.position.y, transform.position.z);	

	    // multiply the speed based on the number of buildings
	    benchmarkFlightDuration = numBuildingsMultiplier * benchmarkFlightDuration;
		
		if (noLowerThanBuilding)
		{			
			// Raises the band's floor to the tallest building and sets the pan floor 1.5 below it.
			minMaxHeight.x = highestY;
            minHeightForPan = minMaxHeight.x - bounceUpForceExtraDistanceFromBuilding;
        }

        customSetUpOnEnable();
    }

    protected virtual void customSetUpOnEnable() { }
    /// <summary>
    /// Type Other registers nothing, so its taps play no audio.
    /// </summary>
    public virtual void registerAudioVariables(AudioVariableMasterList master)
    {
        if (flyingObjType == FlyingObjectType.Plane)
        {
            master.registerAudioVariable("TapPlane", ref tapPlaneAudio, 0f);
        }else if (flyingObjType ==FlyingObjectType.Blimp)
        {
            master.registerAudioVariable("TapBlimp", ref tapBlimpAudio, 0f);
        }
        else if (flyingObjType == FlyingObjectType.Helicopter)
        {
            master.registerAudioVariable("TapHelicopter", ref tapHelicopterAudio, 0f);
        }
    }
    public virtual void OnPanStart(TouchScript.Gestures.Simple.SimplePanGesture gesture)
    {
        if (respondToDrag)
        {
            // With hoversAfterDrag the recovery target is zero, so the object comes to rest
            // horizontally.
            velocityBeforeDrag = hoversAfterDrag ? Vector2.zero : rigidbodyCompt.velocity;
            isDragging = true;
            // Kinematic so the pan can set position directly without forces acting.
            setKinematic(true);
            actionOnPanStart();
            hasStartedDrag = true;
        }
    }
    protected virtual void actionOnPanStart() { }
    public virtual void OnPan(TouchScript.Gestures.Simple.SimplePanGesture gesture)
    {

        if (respondToDrag)
        {
            if (cannotPanBelowMinHeight)
            {
                // Y is held at or above minHeightForPan, which stays 0 unless the building height
                // set it.
                float panToY = Mathf.Max(minHeightForPan, gesture.WorldTransformCenter.y);
                Vector3 panTo = new Vector3(gesture.WorldTransformCenter.x, panToY, 0);
                transform.position = Vector3.Lerp(transform.position, panTo, speedLerpPostDrag * Time.fixedDeltaTime);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, gesture.WorldTransformCenter, speedLerpPostDrag * Time.fixedDeltaTime);
            }
        }
    }

    public virtual void OnPanComplete(TouchScript.Gestures.Simple.SimplePanGesture gesture)
    {

        if (respondToDrag)
        {
            // Releases physics; hasStartedDrag stays set, so FixedUpdate's recovery takes over.
            isDragging = false;
            setKinematic(false);
            actionOnPanEnd();
        }
    }
    protected virtual void actionOnPanEnd() { }

    public virtual void OnTap(TouchScript.Gestures.TapGesture gesture)
    {
        if (respondToTap)
        {
            float velocitySigns = Mathf.Sign(moveImpulse.x);

            Vector2 tapForceToAdd = new Vector2(velocitySigns * forceAddOnTap.x, forceAddOnTap.y);
            // Once horizontal speed reaches maxSpeedX no impulse is added, though particles, the
            // hook and audio still fire.
            if (Mathf.Abs(rigidbodyCompt.velocity.x) < maxSpeedX)
            {
                rigidbodyCompt.AddForce(tapForceToAdd, ForceMode2D.Impulse);

                if (Mathf.Abs(rigidbodyCompt.velocity.x) > 0.5f)
                {
                    // in case that the force is too big and we want to override force after a drag
                    velocityBeforeDrag = rigidbodyCompt.velocity;
                }
            }

            //plane contribute effect
            if (enableParticles != null)
                enableParticles.enableParticle();

            actionOnTap();

            if (flyingObjType == FlyingObjectType.Plane)
            {
                if (tapPlaneAudio != null)
                {
                    tapPlaneAudio.pulseValue(1f);
                }
                
            }else if(flyingObjType == FlyingObjectType.Blimp)
            {
                if (tapBlimpAudio != null)
                {
                    tapBlimpAudio.pulseValue(1f);
                }
            }
            else if(flyingObjType == FlyingObjectType.Helicopter)
            {
                if (tapHelicopterAudio != null)
                {
                    tapHelicopterAudio.pulseValue(1f);
                }
            }
        }
    }
    protected virtual void actionOnTap() { }

    /// <summary>
    /// TurnAround reverses at the far side; ResetToSpawnPos jumps back to the spawn x and keeps the
    /// direction.
    /// </summary>
    public enum LoopStyle { TurnAround, ResetToSpawnPos };
}
