/*
 * Drives a draggable weighted object in the close-up view. Start gives it a random uniform scale,
 * snaps it into the room under it and may start pacing. A drag start raises
 * WeightObjectRemovedEvent, and the drag end snaps again, raising WeightObjectReleasedEvent when a
 * room is found. Dropped outside any room, it pops and fades, fades in the sky, or is buried and
 * turns into a skeleton. RemoveSelf tweens it off vertically and destroys it.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class WeightObject_CloseUp : FloorOccupant
{
	public delegate void WeightObjectReleased(WeightObject_CloseUp weightObject);
	public delegate void WeightObjectRemoved(WeightObject_CloseUp weightObject);
	public delegate void WeightObjectTapped(WeightObjectType objType);

	private const float singleRoomWidth = 1f;
	private const string soilSwipeObjectTag = "soilSwipe";
	private const float skeletonRotationMax = 20f;
	private const float flyingUpObjectsSpeed = 0.8f;
	private const string animationTrigger = "Tap";

	public static event WeightObjectReleased WeightObjectReleasedEvent;
	public static event WeightObjectRemoved WeightObjectRemovedEvent;
	public static event WeightObjectTapped WeightObjectTappedEvent;

	[Range (0, 10)]
	public int Weight;
    public bool IsLightObject;
	public bool willFlyUpOnRelease;
	[HideUnless ("willFlyUpOnRelease", false)]
	public ParticleSystem popParticles;
	public bool shouldCenterXWithRoom;
    public bool snapToRoom = true;
    [HideUnless ("snapToRoom", false)]
    public float offsetYWithRoomCenter = -0.2f;
    public bool isVisualFaceLeft = true;

    public Vector2 scaleRange = new Vector2 (0.7f, 1.1f);
    
	public EFFECT_Fade skeleton;
	public EFFECT_Fade original;

	public bool hasAnimation = true;
	[HideUnless ("hasAnimation", false)]
	public Animator animator;
	
    public WeightObjectType objectType;

	private SingleRoom roomBelongs;
	private Vector3 absScale;
	private bool toggle;

	public override void Awake ()
	{
		base.Awake ();

		// The skeleton starts hidden, with a near-instant fade and a disabled renderer;
		// fadeToSkeleton re-enables the renderer later.
		if (skeleton != null)
		{
            skeleton.Fade(0.01f);

			MeshRenderer render = skeleton.gameObject.GetComponent<MeshRenderer>();
			if (render != null && render.enabled)
			{
				render.enabled = false;
			}
		}
	}

	public override void Start ()
	{
		base.Start ();
        
        // Snapping runs before pacing because PaceOnFloor does nothing until roomBelongs is set.
        if (snapToRoom)
        {
            SnapToRoom();
        }

		float randomScale = Random.Range (scaleRange.x, scaleRange.y);
		this.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
		// Kept so PaceOnFloor can flip the x sign to face its direction without losing the random
		// size.
		absScale = this.transform.localScale;

		if (CanPaceOnFloor)
		{
			PaceOnFloor ();
		}
	}

	public override void OnPanStart(SimplePanGesture gesture)
	{
		base.OnPanStart(gesture);

		if(WeightObjectRemovedEvent != null) WeightObjectRemovedEvent(this);
	}

	public override void OnPanComplete(SimplePanGesture gesture)
	{
        if (snapToRoom)
        {
            SnapToRoom();
        }
	}

	protected void SnapToRoom()
	{
		SingleRoom room = BuildingGenerator.sharedInstance.roomAtWorldPosition(this.transform.position, 0.15f);
		if (room != null)
		{
			this.transform.parent = room.transform;
			
			// Centering picks a random local x within 0.3 of the room origin; otherwise the drop x
			// is kept. Local z is always reset to 0.
			float xLocalPos = shouldCenterXWithRoom ? UnityEngine.Random.Range(-0.3f, 0.3f) : this.transform.localPosition.x;
			float yLocalPos = willFlyUpOnRelease ? this.transform.localPosition.y : offsetYWithRoomCenter;
			this.transform.localPosition = new Vector3(xLocalPos, yLocalPos, 0);

			roomBelongs = room;

			if (willFlyUpOnRelease)
			{
				// The collider's top corner in room space sets the float height: a local top of
				// 0.5 gives a target y of 0.35.
				Bounds roomBounds = room.roomCollider.bounds;
				Vector3 worldVec = roomBounds.max;
				Vector3 localVec = room.transform.InverseTransformPoint(worldVec);

				this.transform.DOLocalMoveY(localVec.y - 0.15f, 1f);
            }

			if (WeightObjectReleasedEvent != null)
            {
                WeightObjectReleasedEvent(this);
            }
        }
        else
		{
			// Clearing the room also ends pacing, since the next PaceOnFloor call returns
			// immediately.
			roomBelongs = null;

			if (willFlyUpOnRelease)
			{
				if (popParticles != null)
				{
					popParticles.Play();
				}

				if (original != null)
				{
					original.Fade(original.duration);
				}
			}
			else
			{
				// Objects released above this height fade away; lower ones go through
				// fadeToSkeleton.
				float iSeeTheSkyYPos = BuildingTiltController.minYRoomRaycast;

				if (this.transform.position.y > iSeeTheSkyYPos)
				{
					if (original != null)
					{
						original.Fade (0.4f);	
					}
				}
				else
				{
					StartCoroutine(fadeToSkeleton());
				}
			}
		}
	}

	private IEnumerator fadeToSkeleton()
	{
		// The collider is turned off before the delay, so the buried object stops taking hits.
		this.GetComponent<BoxCollider2D>().enabled = false;

        float rand = UnityEngine.Random.Range(-skeletonRotationMax, skeletonRotationMax);
		this.transform.localRotation = Quaternion.Euler (new Vector3(0, 0, rand));

        GameObject swipeObj = GameObject.FindGameObjectWithTag(soilSwipeObjectTag);

        if (swipeObj != null)
        {
            CONTENT_SwipeSoil swipeControl = swipeObj.GetComponent<CONTENT_SwipeSoil>();
            if (swipeControl != null)
            {
                // Parenting to the current soil object makes the remains follow that object's
                // transform.
                this.transform.parent = swipeControl.CurrentSoilObject.transform;
            }
        }

        if (original != null)
		{
			original.Fade (original.duration);
		}

		// After a second the skeleton's renderer is enabled, its target colour set to white, and
		// it fades with the original's duration, or its own when there is no original.
		yield return new WaitForSeconds (1f);

		if (skeleton != null)
		{
			skeleton.gameObject.GetComponent<MeshRenderer>().enabled = true;
			skeleton.SetTargetColor(Color.white);
			skeleton.Fade (original != null ? original.duration : skeleton.duration);
		}
	}

	protected override void RemoveSelf ()
	{
        // Light objects rise to world y 9 over 3 s; others drop to y -10 in 1 s. In both cases
        // listeners hear of the removal before the object is destroyed.
        if (IsLightObject)
        {
            this.transform.DOMoveY(9f, 3.0f).OnComplete(() =>
            {
                if (WeightObjectRemovedEvent != null)
                    WeightObjectRemovedEvent(this);
                Destroy(this.gameObject.gameObject);
            });
        }
        else
        {
            this.transform.DOMoveY(-10, 1).OnComplete(() =>
            {
                if (WeightObjectRemovedEvent != null)
                    WeightObjectRemovedEvent(this);
                Destroy(this.gameObject.gameObject);
            });
        }
    }

	protected override void PaceOnFloor ()
	{
		if (roomBelongs!=null)
		{
			// Picks a target within half a room width of the room's centre: a room at x 2 gives a
			// target between 1.5 and 2.5.
			float targetX = UnityEngine.Random.Range(roomBelongs.transform.position.x - singleRoomWidth/2f,
                                   roomBelongs.transform.position.x + singleRoomWidth/2f);

			float distanceToCover = Mathf.Abs(targetX - this.transform.position.x);

			int direction;
            // Art that faces left is mirrored with a negative x scale when walking right, so it
            // faces the way it moves.
            if (isVisualFaceLeft)
            {
                direction = targetX - this.transform.position.x > 0
                    ? -1
                    : 1;
            }
            else
            {
                direction = targetX - this.transform.position.x > 0
                    ? 1
                    : -1;
            }

			this.transform.localScale = new Vector3(direction*absScale.x, absScale.y, absScale.z);

			// Duration scales with distance: 0.4 units at a PaceSpeed of 2 takes 0.2 s. Completion
			// picks the next target, looping while the object is in a room.
			this.transform.DOMoveX(targetX, 1f * (distanceToCover / PaceSpeed)).OnComplete(() => 
               PaceOnFloor()
               );
		}
	}

    public void OnTap(TapGesture gesture)
    {
        // The animator trigger needs both hasAnimation and an assigned animator; the tapped event
        // fires regardless.
        if (hasAnimation && animator != null)
        {
            animator.SetTrigger(animationTrigger);
        }

        if (WeightObjectTappedEvent != null)
        {
            WeightObjectTappedEvent(objectType);
        }
    }
}
