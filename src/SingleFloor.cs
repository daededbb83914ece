/*
 * Represents one building floor that the user can drag out of the building and back in. Gesture
 * delegate callbacks decide whether a pan or tap may start and record the local position when a
 * pan starts. TouchTransformBehavior move events then remove the floor from BuildingGenerator at
 * drag start and preview an empty slot while it moves. On release the floor is inserted above the
 * floor under it, snapped back, or handed to StopMovingFloor subscribers for deletion. Static
 * events report these stages, removals and type changes. The floor also keeps its people's floor
 * index in step, regenerates rooms on a type change, and answers appliance and water-pipe queries
 * through FloorCreation.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization; 
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Hit;

[RequireComponent (typeof(FloorCreation))]
[RequireComponent (typeof (SimplePanGesture))]
public class SingleFloor : MonoBehaviour, IGestureDelegate
{
	/// <summary>
	/// The events are static, so each subscriber hears every floor, and handlers receive the floor
	/// or position involved.
	/// </summary>
	public delegate void FloorRemovedEvent(SingleFloor floorComponent);
	public delegate void FloorTypeChangedEvent(SingleFloor floorComponent);
	public delegate void MovingFloorEvent(Vector3 worldPosition);
	public delegate void StartMovingFloorEvent();
	public delegate void StopMovingFloorEvent(SingleFloor floor, Vector3 touchPosition, bool floorShouldTweenBack, bool canDelete);
	public static event FloorRemovedEvent FloorRemoved;
	public static event FloorTypeChangedEvent FloorTypeChanged;
	public static event StartMovingFloorEvent StartMovingFloor;
	public static event MovingFloorEvent MovingFloor;
	public static event StopMovingFloorEvent StopMovingFloor;
	

	private const float MinPanThresholdXAxis = 10f;
	private const float MaxPanThresholdYAxis = 10f;
	/// <summary>
	/// Used twice: as the scissor cover limit and as the threshold passed to floorAtWorldPosition
	/// while dragging.
	/// </summary>
	private const float thresholdScissorToDisableDeleteFloors = 0.5f;
	
	public TouchTransformBehavior touchBehavior;
	[Tag]
	public string fullScreenTouchTag = "TouchControl";
	private int _indexOfFloor;
	private BuildingEnums.FloorType _floorType;
	public Rect floorBounds;
	public ElevatorPeopleQueue elevatorPeopleQueue;
	public List<Person> people = new List<Person>();
	public Party party;
	
	// State Machine
	[StateUUID]
	public int TargetStateIndexPanGesture;
	
	[HideInInspector]
	public bool isBuiltByDefault = false;
	[HideInInspector]
	public bool peopleAddedToThisFloor = false;

	// Element Components
	public FloorCreation _floorCreator = null;
	
	/// <summary>
	/// Recorded in ShouldBegin when a pan starts; SnapBackToPosBeforePan tweens back to it.
	/// </summary>
	private Vector3 localPosBeforePan;
	
	/// <summary>
	/// Updated from RevealScissorChanged; while true, ShouldBegin refuses every gesture.
	/// </summary>
	bool _isSliderFullyCovered = false;
	
	protected SimplePanGesture panGesture;
	protected TapGesture tapGesture;
	
	bool IGestureDelegate.ShouldReceiveTouch(Gesture gesture, TouchScript.ITouch touch)
	{
		// In close-up mode the floor's gestures get no touches at all.
		if (!BuildingGenerator.sharedInstance.isCloseup)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	
	bool IGestureDelegate.ShouldBegin (Gesture gesture)
	{
		// Checks run in order: wrong state, covered slider, Utility or StoreFront floors all
		// refuse first. Taps then begin without the axis test. A pan begins only if the per-frame
		// move has at least 10 units of X and under 10 of Y. For example, (15, 2) passes and (15,
		// 12) cancels.
		if (StateBehaviorManager.sharedInstance.currentStateUUID != TargetStateIndexPanGesture)
		{
			return false;
		}
		
		if (_isSliderFullyCovered)
		{
			return false;
		}
		
		if (floorType == BuildingEnums.FloorType.Utility)
		{
			return false;
		}
		
		if (floorType == BuildingEnums.FloorType.StoreFront)
		{
			return false;
		}
		
		if (gesture == tapGesture)
		{
			return true;
		}
		
		Vector2 distances = gesture.ScreenPosition - gesture.PreviousScreenPosition;

		bool passesXAxisThreshold = Mathf.Abs (distances.x) >= MinPanThresholdXAxis;
		bool passesYAxisThreshold = Mathf.Abs(distances.y) < MaxPanThresholdYAxis;

		bool shouldAbort = !passesXAxisThreshold || !passesYAxisThreshold;
		if (shouldAbort)
		{
			gesture.Cancel(false, true);
		}
		else
		{
			localPosBeforePan = transform.localPosition;
		}
		return !shouldAbort;
	}
	
	bool IGestureDelegate.ShouldRecognizeSimultaneously(Gesture first, Gesture second)
	{
		// Recognizes together with another gesture only when neither gesture's object has the
		// full-screen tag.
		return !(first.CompareTag(fullScreenTouchTag) || second.CompareTag(fullScreenTouchTag));
	}

	public int indexOfFloor
	{
		get
		{
			return _indexOfFloor;
		}
		set
		{
			// Each person on the floor gets the new index, and null entries in the list are
			// skipped.
			_indexOfFloor = value;

			// when Floor index is set we change our people's FloorIndex to match.
			for (int i=0; people != null && i<people.Count; ++i)
			{
				if (people[i] != null)
				{
					Person person = people[i];
					person.FloorIndex = _indexOfFloor;
				}
			}
		}
	}

	public int floorNumber
	{
		get
		{
			// One-based for display: index 0 is floor number 1.
			return indexOfFloor + 1; 
		}
	}


	public float floorCeilingPositionY
	{
		get
		{
			// World Y of the floor's base plus the shared floor height from BuildingGenerator.
			return transform.position.y + BuildingGenerator.sharedInstance.floorHeight;
		}
	}
	
	public BuildingEnums.FloorType floorType
	{
		get
		{
			return _floorType;
		}
		set
		{
			// Any assignment, even of the same type, regenerates the rooms, and the event is
			// raised after regeneration. The setter uses the _floorCreator field directly, so
			// rooms are rebuilt only if that field is already assigned.
			_floorType = value;
			
			if (_floorCreator != null)
			{
				_floorCreator.generateRoomsOfType(_floorType);
			}
			
			if (FloorTypeChanged != null)
			{
				FloorTypeChanged(this);
			}
		}
	}
	
	public Rect floorBoundsWorld
	{
		get
		{
			// Converts the local floorBounds corners to world space and drops Z.
			return new Rect()
			{
				min = (Vector2)transform.TransformPoint(floorBounds.min),
				max = (Vector2)transform.TransformPoint(floorBounds.max)
			};
		}
	}
	
	public FloorCreation floorCreator
	{
		get
		{
			// Lazily fills the field from the required FloorCreation component. createFloor reads
			// _floorCreator directly, not through this getter.
			if (_floorCreator == null)
			{
				_floorCreator = this.GetComponent<FloorCreation>();
			}

			return _floorCreator;
		}
	}

    #region "Start and Awakes"
    //========Start and Awakes=============
    public void Awake()
    {
        panGesture = this.GetComponent<SimplePanGesture>();
		panGesture.Delegate = this;

        // The floor acts as delegate for both its pan and tap gestures. Both are made friendly
        // with the full-screen surface's pan gesture so that surface keeps working alongside them.
        tapGesture = this.GetComponent<TapGesture>();
        tapGesture.Delegate = this;

        var fullscreenTouchSurface = GameObject.FindWithTag(fullScreenTouchTag);
		if (fullscreenTouchSurface != null)
		{
	        var friendlyGesture = fullscreenTouchSurface.GetComponent<SimplePanGesture>();
	        if (friendlyGesture != null)
	        {
	            panGesture.AddFriendlyGesture(friendlyGesture);
	            tapGesture.AddFriendlyGesture(friendlyGesture);
	        }
		}
    }
    #endregion "

    #region "Event handler subscriptions"
    //=========Event handler subscriptions==========
    public void OnEnable ()
	{
		// Handlers are attached on enable and detached on disable, so a disabled or destroyed
		// floor leaves no handler on the static scissor event.
		TBRevealScissor.RevealScissorChanged += TBRevealScissor_RevealScissorChanged;
		touchBehavior.TransformMoveStarted += TouchBehavior_TransformMoveStarted;
		touchBehavior.TransformMoved += TouchBehavior_TransformMoved;
		touchBehavior.TransformMoveEnded += TouchBehavior_TransformMoveEnded;
	}

	public void OnDisable ()
	{
		TBRevealScissor.RevealScissorChanged -= TBRevealScissor_RevealScissorChanged;
		touchBehavior.TransformMoveStarted -= TouchBehavior_TransformMoveStarted;
		touchBehavior.TransformMoved -= TouchBehavior_TransformMoved;
		touchBehavior.TransformMoveEnded -= TouchBehavior_TransformMoveEnded;
	}
	#endregion "

    #region "TouchScript Event Handler implementation"
    //=======Touchscript Event Handlers implementation==========
    void OnTap(TapGesture gesture)
    {
        // Pulses the floor to 1.1 scale over 0.25 s, then back to exactly one over 0.25 s.
        Sequence s = DOTween.Sequence();
        s.Append(transform.DOScale(Vector3.one + Vector3.one * 0.1f, 0.25f).SetEase(Ease.InOutSine));
        s.Append(transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InOutSine));
    }
    #endregion "

    #region "Touch Behavior event Handlers"
    //========Touch Behavior Event Handlers=========
    void TouchBehavior_TransformMoveStarted(TouchTransformBehavior behavior)
	{
		// The floor leaves the building as soon as a drag starts; StartMovingFloor fires only when
		// removal is allowed.
		BuildingGenerator.sharedInstance.userRemoveFloor(this, true);
		
		if (BuildingGenerator.sharedInstance.canRemoveFloors && StartMovingFloor != null)
		{
			StartMovingFloor();
		}
    }

    void TouchBehavior_TransformMoved(TouchTransformBehavior behavior)
    {
		bool isInsideBuildingBounds;
		// Looks for a floor at the current position, passing the scissor threshold and excluding
		// this floor. A hit previews an empty slot just above it. The preview hides only when
		// outside the building bounds; inside with no floor, the previous preview stays.
		var floor = BuildingGenerator.sharedInstance.floorAtWorldPosition(transform.position, out isInsideBuildingBounds, thresholdScissorToDisableDeleteFloors, this);
		if (floor != null)
		{
			BuildingGenerator.sharedInstance.showEmptyFloor(floor.indexOfFloor+1);
		}
		else if (!isInsideBuildingBounds)
		{
			BuildingGenerator.sharedInstance.hideEmptyFloor();
		}

		if (MovingFloor != null)
		{
			MovingFloor(transform.position);
		}
    }

    void TouchBehavior_TransformMoveEnded(TouchTransformBehavior behavior)
    {
		BuildingGenerator.sharedInstance.hideEmptyFloor();
		
		bool floorShouldTweenBack = false;
		bool canDelete = false;
		
		Vector3 touchPosition = transform.position;
		
		// The floor under the release point, with this floor excluded.
		var floor = BuildingGenerator.sharedInstance.floorUnderWorldPosition(touchPosition, this);
        if (floor != null)
        {
			// Stores this floor's type in FloorCreation's static anticipateFloorType just before
			// userAddFloor inserts the floor above the one found, at its index plus 1.
			FloorCreation.anticipateFloorType = floorType;
            BuildingGenerator.sharedInstance.userAddFloor(this, floor.indexOfFloor + 1);
        }
		else
		{
			// With no floor underneath, a floor is snapped back if removal is disabled. Otherwise
			// it is only flagged, and deletion is left to StopMovingFloor subscribers. When the
			// floor is re-added or snapped back, both flags stay false.
			if (!BuildingGenerator.sharedInstance.canRemoveFloors)
			{
				SnapBackToPosBeforePan ();
			}
			else
			{
				floorShouldTweenBack = true;
				canDelete = true;
			}
		}		
		
		if (StopMovingFloor != null)
		{
			StopMovingFloor(this, touchPosition, floorShouldTweenBack, canDelete);
		}
	}
	#endregion "

    #region "User Action and Help Methods"
    //===========User Action and Help Methods====================
	// Adds the floor back at its original index, keeps the current position, then tweens back to the local position held before the pan.
	public void SnapBackToPosBeforePan ()
	{
		// Captured before userAddFloor and restored after, so the tween starts from where the drag
		// ended.
		Vector3 touchPosition = transform.position;
		BuildingGenerator.sharedInstance.userAddFloor(this, indexOfFloor);

        transform.position = touchPosition;
        transform.DOLocalMove(localPosBeforePan, 0.4f);
    }

    void TBRevealScissor_RevealScissorChanged(TBRevealScissor scissor)
    {
        // For example, a scissorLeft of 0.3 counts as covered, while 0.6 does not.
        _isSliderFullyCovered = scissor.scissorLeft <= thresholdScissorToDisableDeleteFloors;
    }

	public void createRandomFloor()
	{
		// Even split: values above 0.5 give Residential, and 0.5 or below gives Office.
		var randomFloor = UnityEngine.Random.value > 0.5f ? BuildingEnums.FloorType.Residential : BuildingEnums.FloorType.Office;
		createFloor(randomFloor);
	}

	public void createStructureCloseUpSpecialFloor()
	{
		createFloor(BuildingEnums.FloorType.StructureCloseUpSpecial);
	}

	public void createFloor(BuildingEnums.FloorType type)
	{
		_floorCreator.createFloor(type);
	}
    #endregion "

    #region "Public API"
	//=================Public API
    public void RemoveSelf()
    {
		// Listeners are told while the floor object still exists, before Destroy removes it.
		if (FloorRemoved != null)
		{
			FloorRemoved(this);
		}
		
        Destroy(this.gameObject.gameObject);
    }

    //This method removes all people from a floor, except invincible ones.
    public void RemovePeople()
    {
        for (int i = 0; i < this.people.Count; i++)
        {
            if (this.people[i] != null)
            {
                if (!this.people[i].gameObject.CompareTag("Invincible"))
                {
                    Destroy(this.people[i].gameObject);
                    this.people.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the next person from being skipped. For
                    // example, with [A, B] both removable, i goes 0, then -1, then 0 again for B.
                    // Null entries and Invincible-tagged people stay in the list.
                    i--;
                }
            }
        }
    }
	public void ActionOnAdded()
	{
	}
	
	public ElectricalAppliance GetClosestTurnedOnAppliance (float personX)
	{
		ElectricalAppliance retVal = null;
		
		// Picks the appliance that is on, that no one is turning off, and that is nearest by X
		// only. Returns null when there is none. Ties keep the first found because the comparison
		// is strict.
		float smallestDistance = float.MaxValue;
		float dist;
		
		for(int j = 0; j<floorCreator.spawnedRooms.Count; j++)
		{
			// Loops to roomAppliancesCount, not to the array length.
			for (int i = 0; i < floorCreator.spawnedRooms[j].roomAppliancesCount; i++)
			{
				if (floorCreator.spawnedRooms[j].interactiveAppliances[i].IsOn && floorCreator.spawnedRooms[j].interactiveAppliances[i].PersonTurningOff == null)
				{
					dist = Mathf.Abs (personX - floorCreator.spawnedRooms[j].interactiveAppliances[i].transform.position.x);
					if (dist < smallestDistance)
					{
						smallestDistance = dist;
						retVal = floorCreator.spawnedRooms[j].interactiveAppliances[i];
					}
				}
			}	
		}
		
		return retVal;
	}

    #endregion "
    
	public void PrintPeopleQueue()
	{
	}
	
	public void updateWaterPipeBreakOnFloor()
	{
		// Utility floors, and floors whose water is already broken, are left alone.
		if (floorType == BuildingEnums.FloorType.Utility)
		{
			return;
		}
		
		if (!floorCreator.isWaterBroken)
		{
			for(int i = 0; i < floorCreator.spawnedRooms.Count; i++)
			{
				SingleRoom singleRoom = floorCreator.spawnedRooms[i];
				if (singleRoom != null)
				{
					// The first room with a broken pipe, and every room after it, are broken
					// together. For example, with rooms 0 to 3 and room 1 broken, rooms 1, 2 and 3
					// are broken and brokenPipeEffect gets 1. Rooms before it are untouched.
					if (singleRoom.isWaterPipeBroken)
					{
						for (int j = i; j < floorCreator.spawnedRooms.Count; j++)
						{
							SingleRoom singleRoom2 = floorCreator.spawnedRooms[j];
							singleRoom2.breakOrRepairWaterPipe(true, true);
						}
						
						floorCreator.brokenPipeEffect(i);
						break;
					}
				}	
			}
		}
	}
}
