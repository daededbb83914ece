/*
 * Base behaviour for objects that sit on a building floor and can be dragged between floors. A pan
 * stops running tweens, pulls the object toward the touch each frame, and on release either
 * reparents it onto the floor that BuildingGenerator finds under the touch or destroys it. After
 * snapping, an optional pacing loop tweens it back and forth across the building's horizontal
 * extents. CanPanAfterSpawned gates the whole pan path, and each step is virtual so subclasses can
 * replace it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Hit;

public class FloorOccupant : MonoBehaviour
{
	/// <summary>
	/// PanSpeed times deltaTime is the Lerp fraction per frame. At 60 fps that is about 0.33, so
	/// the object closes a third of the gap each frame. At frame times above 0.05 s the fraction
	/// exceeds 1 and Lerp jumps straight to the touch.
	/// </summary>
	protected const float PanSpeed = 20f;
	/// <summary>
	/// Local Y, in the floor's space, that SnapToFloor gives the occupant.
	/// </summary>
	public float LocalOffsetYWithFloorBottom;
	public bool CanPanAfterSpawned;
	public bool CanPaceOnFloor;
	[HideUnlessAttribute("CanPaceOnFloor", false)]
	public float PaceSpeed = 0.3f;
	
	private int _floorIndex;
	
	[HideInInspector]
	public int FloorIndex
	{
		get{ return _floorIndex; } 
		set { _floorIndex = value; }
	}
		
    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }
	
	protected virtual void actionsToCallOnSpawnCompletion()
	{
	}

    public virtual void OnPanStart(SimplePanGesture gesture)
    {
        if (CanPanAfterSpawned)
        {
            // Kills running tweens on the transform, including the pacing loop, so they don't
            // fight the drag.
            transform.DOKill();
        }
    }

    public virtual void OnPan(SimplePanGesture gesture)
    {
        if (CanPanAfterSpawned)
        {
            transform.position = Vector3.Lerp(transform.position, gesture.WorldTransformCenter, PanSpeed * Time.deltaTime);
        }
    }

    public virtual void OnPanComplete(SimplePanGesture gesture)
    {
		if (!CanPanAfterSpawned)
        {
            return;
        }
		
        var floor = BuildingGenerator.sharedInstance.floorAtWorldPosition(gesture.WorldTransformCenter);
		// If floor is found at gesture world position, snap to new floor.
        if (floor)
        {
            SnapToFloor(floor);
        }
		else  // Else, remove from scene
        {
            RemoveSelf();
        }
    }

    protected virtual void SnapToFloor(SingleFloor floor)
    {
        // Change parent to floor. Set X position based on our position within the new floor.
        Vector3 worldSpaceToSetAsLocalPos = new Vector3(transform.position.x, 0, floor.transform.position.z);
		Vector3 newLocalPos = floor.transform.InverseTransformPoint (worldSpaceToSetAsLocalPos);
		newLocalPos.y = LocalOffsetYWithFloorBottom;
        // The parent is set before localPosition, so the new local position is read in the floor's
        // space.
        transform.parent = floor.gameObject.transform;
        transform.localPosition = newLocalPos;
        transform.localRotation = Quaternion.identity;

        FloorIndex = floor.indexOfFloor;
        if (CanPaceOnFloor)
        {
            PaceOnFloor();
        }
    }

    protected virtual void PaceOnFloor()
    {
		float nextPaceX = UnityEngine.Random.Range(BuildingGenerator.buildingExtents.min.x, BuildingGenerator.buildingExtents.max.x);
		float paceDistance = Mathf.Abs(nextPaceX - transform.position.x);
		// Duration is distance over PaceSpeed, which keeps the speed constant. For example, 0.6
		// units at 0.3 takes 2 s. OnComplete starts the next leg, so pacing continues until the
		// tween is killed or the object is destroyed.
		transform.DOMoveX(nextPaceX, 1f * (paceDistance / PaceSpeed)).OnComplete (() => {
			PaceOnFloor();
		});
    }

    protected virtual void RemoveSelf()
    {
        Destroy(this.gameObject);
    }
}
