/*
 * Runs the electricity layer. It tracks utility tanks and fills or empties each one as a global
 * electricity level passes its thresholds. It also drives a building-wide blackout when too many
 * room lights are on. Layer enable and disable events attach and detach the room-light listener
 * and randomize or restore the lights, while the state-change event unlocks tank updates. The
 * level reaches shaders as a global vector. A blackout runs as a timed coroutine that ends by
 * raising BlackOutGlobal and the static BlackoutAnimationFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalElectricityController : MonoBehaviour
{
    [StateUUIDAttribute]
    public int TargetStateIndex;

    /// <summary>
    /// This limits the number of distinct rooms the user has lit. At 30 or more, with at least half
    /// of all rooms lit, a blackout starts.
    /// </summary>
    private const int maxNumRoomsUserTurnedOn = 30;

    public delegate void GlobalElectricityEvent();
    /// <summary>
    /// It starts with an empty delegate, so it can be raised without a null check, unlike
    /// BlackOutGlobal.
    /// </summary>
    public static event GlobalElectricityEvent BlackoutAnimationFinished = delegate { };

    public delegate void BlackOutGlobalEvent();
    public event BlackOutGlobalEvent BlackOutGlobal;

    /// <summary>
    /// Maps a room's floor fraction (floor number over floor count) to that room's blackout delay.
    /// </summary>
    public RangeCurve BlackoutDelay;

    /// <summary>
    /// A blackout starts when the lit-room ratio moves from below 0.7 to 0.7 or above.
    /// </summary>
    private readonly float BLACKOUT_THRESHOLD = 0.7f;

    [Range(0f, 20f)] public float TravelSpeed = 1f;
    public bool mainElectricAlwaysOn = true;

    public BuildingGenerator buildingGenerator;

    private bool isOn = true;
    private float GlobalElectricityLevelY;
    private bool HasBeenReset;

    private List<UtilitySectionController> tanks = new List<UtilitySectionController>();
    private bool canInteractWithElectricity = false;
    private int _totalRoomsCount;
    private int _roomsWithLightsEnabledCount;
    private int _roomsUserTurnedLightOn;
    private List<SingleRoom> userTurnedLightsOn = new List<SingleRoom>();
    private Coroutine _blackoutAnim;
    private Coroutine _travelUpAnim;

	public void Toggle()
	{
		// Switching on restarts the rise from the current level. Switching off drops the level to
		// the ground and clears every tank.
		isOn = !isOn;
		EnableGlobalSwitch(isOn);
	}

	private void EnableGlobalSwitch(bool toBeOn)
	{
		// Any running rise is stopped first, so two TravelUp coroutines never advance the level
		// together.
		if (_travelUpAnim != null)
		{
			StopCoroutine(_travelUpAnim);
			_travelUpAnim = null;
		}
		if(toBeOn)
		{
			_travelUpAnim = StartCoroutine(TravelUp());
		}
		else
		{
			ClearAllElectricity();
		}
	}

	public void Start()
	{
		// With mainElectricAlwaysOn, the level starts at the top floor, so tanks fill once
		// interaction is enabled.
		if (mainElectricAlwaysOn) 
		{
			isOn = true;
			GlobalElectricityLevelY = BuildingGenerator.sharedInstance.TopFloorWorldPositionY;
		}

	}

    private void ClearAllElectricity()
    {
        // The ground level is also written to the shader, so the wire visual drops at once.
        GlobalElectricityLevelY = BuildingGenerator.sharedInstance.GroundLevel.y;
        SetUpGoingWireElectricityLevel(GlobalElectricityLevelY);

        for (int i = 0; i < tanks.Count; i++)
        {
            tanks[i].ClearElectricity();
        }
    }

	public void Update()
	{
        // Nothing happens until HandleInteractionStateChanged enters the target state, and
        // HandleLayerEnabled locks this again.
        if (!canInteractWithElectricity) { return; }
            for (int i = 0; i < tanks.Count; i++)
            {
                // A level at or above the fill level triggers a fill, and one below the empty
                // level triggers an empty. In between, nothing is called. The trigger repeats
                // every frame while its condition holds.
                if (GlobalElectricityLevelY >= tanks[i].LevelToTriggerFill)
                {
                    tanks[i].TriggerElectricityFill();
                }
                else if(GlobalElectricityLevelY < tanks[i].LevelToTriggerEmpty)
                {
                    tanks[i].TriggerElectricityEmpty();
                }
            }
	}

    private void SetUpGoingWireElectricityLevel(float level)
    {
        // Only y carries the level, and shaders read it as _GlobalElectricityPosition.
        Vector4 pos = new Vector4(0f, level, 0f, 0f);
        Shader.SetGlobalVector("_GlobalElectricityPosition", pos);
    }

    private void HandleRoomLightsToggled(SingleRoom room)
    {
        // Each room the user lights is recorded at most once. Turning a light off does not remove
        // the room, so the list counts distinct rooms lit since it was last cleared.
        if (room.lightEnabled && !userTurnedLightsOn.Contains(room))
        {
            userTurnedLightsOn.Add(room);
        }
        
        UpdateGlobalEnergyConsumption(room);
    }

    private float GetRoomsWithLightsEnabledRatio()
    {
        // Lit rooms over the total counted by RandomizeLightsOnOff; for example, 14 of 20 gives
        // 0.7.
        return (float)_roomsWithLightsEnabledCount / (float)_totalRoomsCount;
    }

    private void UpdateGlobalEnergyConsumption(SingleRoom room)
    {
        // The ratio is taken before and after the count changes, so only a crossing of the
        // threshold triggers condition 1.
        float oldRatio = GetRoomsWithLightsEnabledRatio();

        if (room.lightEnabled)
        {
            _roomsWithLightsEnabledCount++;
        }
        else
        {
            _roomsWithLightsEnabledCount--;
        }
        
        float newRatio = GetRoomsWithLightsEnabledRatio();

        // With 20 rooms, going from 13 to 14 lit rooms moves the ratio from 0.65 to 0.7, which
        // meets condition 1.
        bool overLoadCondition1 = oldRatio < BLACKOUT_THRESHOLD && newRatio >= BLACKOUT_THRESHOLD;
        bool overLoadCondition2 = userTurnedLightsOn.Count >= maxNumRoomsUserTurnedOn;
        bool overLoadCondition3 = newRatio >= .5f;
        // Condition 4 covers a user who has lit 30 distinct rooms while at least half of all rooms
        // are lit, even without crossing 0.7.
        bool overLoadCondition4 = overLoadCondition3 && overLoadCondition2;

		if(overLoadCondition1|| overLoadCondition4)
        {
            _blackoutAnim = StartCoroutine(Blackout());
            // Clearing the list restarts the 30-room count after each blackout.
            userTurnedLightsOn.Clear();
        }
        else if (oldRatio >= BLACKOUT_THRESHOLD && newRatio < BLACKOUT_THRESHOLD)
        {
        }
    }

    /// <summary>
    /// Runs in timed phases. First every room is told the blackout starts, and lit rooms are
    /// queued. After 2.6 s, each queued room blacks out with a delay from BlackoutDelay based on
    /// its floor. After another 1 s, the animation ends on every room and the events are raised.
    /// </summary>
    private IEnumerator Blackout()
    {
        var noFlickerAnim = new List<SingleRoom>();

        List<SingleFloor> allFloors = BuildingGenerator.sharedInstance.getFloors(0, BuildingGenerator.sharedInstance.TopFloorNumber);
        int allFloorsCount = allFloors.Count;
        for (int i = 0; i < allFloorsCount; i++)
        {
            List<SingleRoom> currFloorRooms = allFloors[i].floorCreator.spawnedRooms;
            int roomsCount = currFloorRooms.Count;
            for (int j = 0; j < roomsCount; j++)
            {
                SingleRoom room = currFloorRooms[j];

                if (room != null)
                {
					currFloorRooms[j].BlackoutAnimationStarts();

                    if (currFloorRooms[j].lightEnabled)
                    {
                        // Each lit room has a 40% chance to flicker, and it is queued for the
                        // delayed blackout either way.
                        if(UnityEngine.Random.value < .4f && currFloorRooms[j] != null)
                        {
                            currFloorRooms[j].AnimateLightsFlickerBeforeBlackout();
                        }

                        if (currFloorRooms[j] != null)
                        {
                            noFlickerAnim.Add(currFloorRooms[j]);
                        }
                    }
                }
            }
        }

        yield return new WaitForSeconds(2.6f);

        // A float count makes the division below fractional; for example, floor 5 of 20 evaluates
        // BlackoutDelay at 0.25.
        float floorCount = buildingGenerator.singleFloors.Count;
        int l = noFlickerAnim.Count;
        for (int i = 0; i < l; i++)
        {
            noFlickerAnim[i].BlackoutWithDelay(BlackoutDelay.Evaluate(noFlickerAnim[i].floorNumber / floorCount));
        }

        yield return new WaitForSeconds(1f);

        // Rooms are re-read from the floors gathered at the start, skipping any that were
        // destroyed in the meantime.
        for (int i = 0; i < allFloorsCount; i++)
        {
            List<SingleRoom> currFloorRooms = allFloors[i].floorCreator.spawnedRooms;
            int roomsCount = currFloorRooms.Count;
            for (int j = 0; j < roomsCount; j++)
            {
                if (currFloorRooms[j] != null)
                {
                    currFloorRooms[j].BlackoutAnimationEnds();
                }
            }
        }

        if (BlackOutGlobal != null)
        {
            BlackOutGlobal();
        }
        BlackoutAnimationFinished();
    }

    public void OnEnable()
    {
        UtilitySectionController.TankAddedEvent += HandleTankAdded;
        UtilitySectionController.TankRemovedEvent += HandleTankRemoved;
        BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;
        BuildingLayer.BuildingLayerDisabled += HandleLayerDisabled;
        StateBehaviorManager.StateChanged += HandleInteractionStateChanged;
    }

    public void OnDisable()
    {
        UtilitySectionController.TankAddedEvent -= HandleTankAdded;
        UtilitySectionController.TankRemovedEvent -= HandleTankRemoved;
        BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
        BuildingLayer.BuildingLayerDisabled -= HandleLayerDisabled;
        StateBehaviorManager.StateChanged -= HandleInteractionStateChanged;
        // RoomLightsToggled is subscribed only while the target layer is enabled, so it is also
        // removed here.
        SingleRoom.RoomLightsToggled -= HandleRoomLightsToggled;
    }

    private void HandleLayerEnabled(int stateIndex)
    {
        // Enabling any layer locks tank updates until the next change into the target state.
        canInteractWithElectricity = false;

        if (stateIndex == TargetStateIndex)
        {
            for (int i = 0; i < tanks.Count; i++)
            {
                if (tanks[i] != null)
                {
                    tanks[i].CalculateSectionContentsAndThresholds();
                    tanks[i].TriggerSparklesFlow();
                }
            }
            
            userTurnedLightsOn.Clear();
            // Unsubscribing first keeps the handler attached only once, even if the layer is
            // enabled twice.
            SingleRoom.RoomLightsToggled -= HandleRoomLightsToggled;
            SingleRoom.RoomLightsToggled += HandleRoomLightsToggled;

            // Lights are randomized after one second. HandleLayerDisabled cancels this if the
            // layer closes first.
            Invoke("RandomizeLightsOnOff", 1f);
        }
    }

    private void HandleLayerDisabled(int stateIndex)
    {
        if (stateIndex == TargetStateIndex)
        {
            CancelInvoke("RandomizeLightsOnOff");
            // AllLightsOn below cancels each room's blackout and relights it.
            if (_blackoutAnim != null)
            {
                StopCoroutine(_blackoutAnim);
            }

            SingleRoom.RoomLightsToggled -= HandleRoomLightsToggled;
            userTurnedLightsOn.Clear();
            StartCoroutine(AllLightsOn());
        }
    }

    private void RandomizeLightsOnOff()
    {
        // Both counts are rebuilt from scratch, so the blackout ratio matches the freshly
        // randomized rooms. Null slots are not counted.
        _totalRoomsCount = 0;
        _roomsWithLightsEnabledCount = 0;

        List<SingleFloor> allFloors = BuildingGenerator.sharedInstance.getFloors(0, BuildingGenerator.sharedInstance.TopFloorNumber);
        int allFloorsCount = allFloors.Count;
        for (int i = 0; i < allFloorsCount; i++)
        {
            List<SingleRoom> currFloorRooms = allFloors[i].floorCreator.spawnedRooms;
            int roomsCount = currFloorRooms.Count;
            for (int j = 0; j < roomsCount; j++)
            {
                if (currFloorRooms[j] != null)
                {
                    // About half of the rooms stay lit. The rest are switched off and play the
                    // flicker animation.
                    currFloorRooms[j].lightEnabled = Random.value > 0.5f;
                    
                    if (currFloorRooms[j].lightEnabled)
                    {
                        _roomsWithLightsEnabledCount++;
                    }
                    else
                    {
                        currFloorRooms[j].UpdateLightingOnOff(false, false);
                        currFloorRooms[j].AnimateOnboardingLightsFlicker();
                    }

                    _totalRoomsCount++;
                }
            }
        }
    }

    private IEnumerator AllLightsOn()
    {
        // Waits two end-of-frame points, then cancels blackouts and turns every room's light back
        // on.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        List<SingleFloor> allFloors = BuildingGenerator.sharedInstance.getFloors(0, BuildingGenerator.sharedInstance.TopFloorNumber);
        int allFloorsCount = allFloors.Count;
        for (int i = 0; i < allFloorsCount; i++)
        {
            List<SingleRoom> currFloorRooms = allFloors[i].floorCreator.spawnedRooms;
            int roomsCount = currFloorRooms.Count;
            for (int j = 0; j < roomsCount; j++)
            {
                if (currFloorRooms[j] != null)
                {
                    currFloorRooms[j].CancelBlackout();
                    currFloorRooms[j].lightEnabled = true;
                    currFloorRooms[j].UpdateLightingOnOff(true, false);
                }
            }
        }
    }

    private void HandleInteractionStateChanged(int newState, int oldState)
    {
        if (newState == TargetStateIndex)
        {
            // Interaction is enabled only on entering the target state; leaving that state does
            // not disable it here.
            canInteractWithElectricity = true;
        }
    }

    private void HandleTankAdded(UtilitySectionController tank)
    {
        // Duplicates are ignored, so each tank is checked once per frame in Update.
        if (!tanks.Contains(tank)) { tanks.Add(tank); }
    }

    private void HandleTankRemoved(UtilitySectionController tank)
    {
        if (tanks.Contains(tank)) { tanks.Remove(tank); }
    }
    private IEnumerator TravelUp()
    {
        // Raises the level by TravelSpeed units per second and writes it to the shader each frame
        // until it passes the top floor. For example, at 1 unit/s a 10-unit climb takes about 10
        // s.
        while (GlobalElectricityLevelY <= BuildingGenerator.sharedInstance.TopFloorWorldPositionY)
        {
            SetUpGoingWireElectricityLevel(GlobalElectricityLevelY);
            GlobalElectricityLevelY += TravelSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
