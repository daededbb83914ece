/*
 * Runs the water and electricity animations for one utility section, which is a group of floors up
 * to this one, and announces itself through static events on Awake and OnDestroy.
 * CalculateSectionContentsAndThresholds must run first, because it selects the floors and sets the
 * top level and bottom Y that every sweep uses. A water fill goes through the pump to the tank.
 * The down-pipe sweep then starts while the pump continues to the exit, and the exit callback
 * marks the section Filled and notifies the caller. Each fill or empty is gated on the current
 * FillState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controls the water and electricity extents of a preset number of floors in the scene
///
/// The number of floors it controls is managed by the building generator and is passed to it
/// </summary>
public class UtilitySectionController : MonoBehaviour {
	/// <summary>
	/// Sweep speeds in world units per second; a 12-unit section takes 4 s for water and 2 s for
	/// electricity.
	/// </summary>
	private const float WaterFillDistancePerSecond = 3f;
	private const float ElectricityFillDistancePerSecond = 6f;
	internal BuildingEnums.FillState currentWaterState;
	internal BuildingEnums.FillState currentElectricityState;

	/// <summary>
	/// Utilities, floors controlled or rooms controlled should be ordered from top to bottom
	/// </summary>
	public delegate void FlowFinishedCallback();
	/// <summary>
	/// Taken from FloorCreation in Awake; water fills, empties and clears also drive this pump
	/// flow.
	/// </summary>
	private WaterPumpFlowController _pumpMachineInternalFlow;

	private FlowFinishedCallback FlowToTankCallback;
	private FlowFinishedCallback FlowReachedExitCallback;
	/// <summary>
	/// Stored by FlowThroughPump and invoked when the pump reports that it reached the exit.
	/// </summary>
	private GlobalWaterPump.PumpIsFilledCallBack FlowFinishedThroughUtilityFloorCallback;

	public delegate void TankAdded(UtilitySectionController tank);
	public delegate void TankRemoved(UtilitySectionController tank);

	public static event TankAdded TankAddedEvent;
	public static event TankRemoved TankRemovedEvent;

	#region Properties, used internally and by game
	public BuildingEnums.FillState WaterState
	{
		get { return currentWaterState; }
		set { currentWaterState = value; }
	}

	public BuildingEnums.FillState ElectricityState
	{
		get { return currentElectricityState; }
		set { currentElectricityState = value; }
	}

	public float LevelToTriggerFill
	{
		get;
		private set;
	}

	public float LevelToTriggerEmpty
	{
		get;
		private set;
	}

	public float BottomFloorWorldY
	{
		get;
		private set;
	}
	#endregion Properties, used internally and by game

	#region Read State only
	[Header("Only visible at run time for Debug")]
	public List<SingleFloor> controlledFloors = new List<SingleFloor>();

	public int utilityFloorNumber
	{
		get { return indexFloorNumber + 1; }
	}
	/// <summary>
	/// Looked up on every read; if no SingleFloor is on this object, it logs an error and returns
	/// 0.
	/// </summary>
	private int indexFloorNumber
	{
		get
		{
			SingleFloor s = gameObject.GetComponent<SingleFloor>();
			if (s != null)
			{
				return s.indexOfFloor;
			}
			else
			{
				Debug.LogError("Cannot find SingleFloor on this UtilityController");
				return 0;
			}
		}
	}
	#endregion Read State Only

	#region Unity Custom
	public void Awake()
	{
		currentWaterState = BuildingEnums.FillState.Empty;
		_pumpMachineInternalFlow = GetComponent<FloorCreation>().pumpFlow;

		if (TankAddedEvent != null)
		{
			TankAddedEvent(this);
		}

		FlowToTankCallback = FlowGoneThroughTank;
		FlowReachedExitCallback = FlowReachedExit;
	}

    /// <summary>
    /// Resets both utilities on every floor that still exists, then raises the removal event.
    /// </summary>
    public void OnDestroy()
    {
        for(int i =0; i < controlledFloors.Count; i++)
        {
            if(controlledFloors[i] != null)
            {
                controlledFloors[i].floorCreator.ResetWaterFlow();
                controlledFloors[i].floorCreator.ResetElectricityFlow();
            }
        }

		if (TankRemovedEvent != null)
		{
			TankRemovedEvent(this);
		}
    }

	#endregion Custom

	#region Private

	private void FlowThroughPump(GlobalWaterPump.PumpIsFilledCallBack callBack)
	{
		FlowFinishedThroughUtilityFloorCallback = callBack;
		// First stage of a water fill: the pump animates up to the tank and then calls
		// FlowGoneThroughTank.
		_pumpMachineInternalFlow.FlowUpToTank(FlowGoneThroughTank);
	}

	private void FlowGoneThroughTank()
	{
		// From here the down-pipe sweep and the pump's tank-to-exit flow run at the same time.
		StartCoroutine(InternalWaterFill());
		_pumpMachineInternalFlow.FlowFromTankToExit(FlowReachedExit);
	}

	/// <summary>
	/// Filled may also be set by FillWaterDirectlyWithoutFlow when the sweep ends; the stored
	/// caller callback runs only here.
	/// </summary>
	private void FlowReachedExit()
	{
		currentWaterState = BuildingEnums.FillState.Filled;
		FlowFinishedThroughUtilityFloorCallback();
	}

	IEnumerator InternalWaterFill()
	{
		currentWaterState = BuildingEnums.FillState.Filling;
		for (int i = 0; i < controlledFloors.Count; i++)
		{
			if (controlledFloors[i] != null)
			{
				controlledFloors[i].floorCreator.SetDownPipeFillDirection(false);
			}
		}
		//start water flow from top most floor's box max, to close to bottom floor's box min

		float waterStreamY = LevelToTriggerFill;
		// Runs to 0.1 below the bottom floor, then snaps everything to full.
		while (waterStreamY >= BottomFloorWorldY - 0.1f)
		{
			for (int i = 0; i < controlledFloors.Count; i++)
			{
				if (controlledFloors[i] != null)
				{
					controlledFloors[i].floorCreator.SetDownPipeReferenceWaterLevel(waterStreamY, true);
				}
			}
			waterStreamY -= WaterFillDistancePerSecond * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		FillWaterDirectlyWithoutFlow();
	}

	/// <summary>
	/// Clears the pump, reverses each down pipe's direction and sweeps from the same top level,
	/// then resets all floors through ClearWater.
	/// </summary>
	IEnumerator InternalWaterEmpty()
	{
		currentWaterState = BuildingEnums.FillState.Emptying;
		_pumpMachineInternalFlow.Clear();
		//reverse direction water flow, to top most floor's box max, to close to bottom floor's box min
		for (int i = 0; i < controlledFloors.Count; i++)
		{
			if (controlledFloors[i] != null)
			{
				controlledFloors[i].floorCreator.SetDownPipeFillDirection(true);
			}
		}

		float waterStreamY = LevelToTriggerFill;
		while (waterStreamY >= BottomFloorWorldY)
		{
			for (int i = 0; i < controlledFloors.Count; i++)
			{
				if (controlledFloors[i] != null)
				{
					controlledFloors[i].floorCreator.SetDownPipeReferenceWaterLevel(waterStreamY, false);
				}
			}
			waterStreamY -= WaterFillDistancePerSecond * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		currentWaterState = BuildingEnums.FillState.Empty;
		ClearWater();
	}

	/// <summary>
	/// Follows the water sweep pattern on the electric wires at 6 units per second, without the
	/// pump, and then marks electricity Filled.
	/// </summary>
	IEnumerator InternalElectricityFill()
	{
		for (int i = 0; i < controlledFloors.Count; i++)
		{
			if (controlledFloors[i] != null)
			{
				controlledFloors[i].floorCreator.SetDownElecWireFillDirection(false);
			}
		}
		//start flow from top most floor's box max, to close to bottom floor's box min

		float streamY = LevelToTriggerFill;
		while (streamY >= BottomFloorWorldY)
		{
			for (int i = 0; i < controlledFloors.Count; i++)
			{
				if (controlledFloors[i] != null)
				{
					controlledFloors[i].floorCreator.SetDownElecWireReferenceElectricityLevel(streamY, true);
				}
			}
			streamY -= ElectricityFillDistancePerSecond * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		currentElectricityState = BuildingEnums.FillState.Filled;
	}
	#endregion Private

	#region Public

	/// <summary>
	/// Controlls both ground floor inlet on and off
	/// </summary>
	public void TriggerWaterFill(GlobalWaterPump.PumpIsFilledCallBack callBack)
	{
		if (currentWaterState == BuildingEnums.FillState.Empty)
		{
			// Setting Filling here means repeated calls do nothing until the fill ends.
			currentWaterState = BuildingEnums.FillState.Filling;
			FlowThroughPump(callBack);
		}
	}

	public void TriggerWaterEmpty()
	{
		// A section that is still filling cannot be emptied.
		if (currentWaterState == BuildingEnums.FillState.Filled)
		{
			StartCoroutine(InternalWaterEmpty());
		}
	}

	public void setSectionHealthState(bool isHealthy){
		for (int i = 0; i < controlledFloors.Count; i++) {
			SingleFloor floor = controlledFloors[i];
			if (floor != null) {
				// Changes only each floor's isWaterBroken flag; the fill states are left
				// unchanged.
				floor.floorCreator.isWaterBroken = !isHealthy;
			}
		}
	}

	public void FillWaterDirectlyWithoutFlow()
	{
		// Snaps the pump and every floor to full by putting the reference level at the bottom
		// floor; this is also the last step of InternalWaterFill.
		_pumpMachineInternalFlow.FillEverythingDirectly();
		for (int i = 0; i < controlledFloors.Count; i++)
		{
			if (controlledFloors[i] != null)
			{
				controlledFloors[i].floorCreator.SetDownPipeFillDirection(false);
				controlledFloors[i].floorCreator.SetDownPipeReferenceWaterLevel(BottomFloorWorldY, true);
			}
		}

		currentWaterState = BuildingEnums.FillState.Filled;
	}

	public void TriggerElectricityFill()
	{
		if (currentElectricityState == BuildingEnums.FillState.Empty)
		{
			currentElectricityState = BuildingEnums.FillState.Filling;
			StartCoroutine(InternalElectricityFill());
		}
	}

	public void FillElectricityDirectlyWithoutFlow()
	{
		for (int i = 0; i < controlledFloors.Count; i++)
		{
			if (controlledFloors[i] != null)
			{
				controlledFloors[i].floorCreator.setElectricityFilledDirectly();
			}
		}
		// Floor 0 starts the vertical spark effect; this is skipped when the list is empty or the
		// first floor is gone.
		if(controlledFloors.Count > 0 && controlledFloors[0] != null)
        {
			controlledFloors[0].floorCreator.triggerVerticalElectricSparkFlowOnTap();
		}
		currentElectricityState = BuildingEnums.FillState.Filled;
	}

	public void TriggerSparklesFlow()
	{
        if (controlledFloors.Count > 0)
        {
				if (controlledFloors[0] != null)
				{
					controlledFloors[0].floorCreator.triggerVerticalElectricSparkFlowOnTap();
				}
		}
	}

	public void TriggerElectricityEmpty()
	{
		if (currentElectricityState == BuildingEnums.FillState.Filled)
		{
			// Electricity empties with no animation: a Filled section is cleared at once.
			ClearElectricity();
		}
	}

	public void ClearWater()
	{
		_pumpMachineInternalFlow.Clear();
		if (controlledFloors.Count > 0)
		{
			for (int i = 0; i < controlledFloors.Count; i++)
			{
				if (controlledFloors[i] != null)
				{
					controlledFloors[i].floorCreator.ResetWaterFlow();
				}
			}
		}

		currentWaterState = BuildingEnums.FillState.Empty;
	}

	public void ClearElectricity()
	{
		if (controlledFloors.Count > 0)
		{
			for (int i = 0; i < controlledFloors.Count; i++)
			{
				if (controlledFloors[i] != null)
				{
					controlledFloors[i].floorCreator.ResetElectricityFlow();
				}
			}
		}
		currentElectricityState = BuildingEnums.FillState.Empty;

	}

	public void ResetAllUtilitiesForThisSection()
	{
		ClearWater();
		ClearElectricity();
	}

	public void CalculateSectionContentsAndThresholds()
	{
		UpdateListOfControlledFloors();
		//volume only concerned with the floor levels, not the actual pipe contents
		LevelToTriggerFill = ((indexFloorNumber + 1) * BuildingGenerator.sharedInstance.floorHeight) + BuildingGenerator.sharedInstance.GroundLevel.y;

		int floorNumjustBelow = indexFloorNumber;
		floorNumjustBelow = (floorNumjustBelow < 0) ? 0 : floorNumjustBelow;
		LevelToTriggerEmpty = (floorNumjustBelow * BuildingGenerator.sharedInstance.floorHeight) + BuildingGenerator.sharedInstance.GroundLevel.y;
	}

	private void UpdateListOfControlledFloors()
	{
		//in the event that the number of floors per section % total floors force an upper bound algo then we flag the floors controlled by this section seperately
		if (BuildingGenerator.sharedInstance != null)
		{
			// With NumFloorsPerUtilitySection 4, utility floor 8 controls 4 floors, while utility
			// floor 6 controls 6 % 4 = 2, the leftover group.
			if (utilityFloorNumber % BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection == 0)
			{
				controlledFloors = BuildingGenerator.sharedInstance.getFloorsBelowTarget(utilityFloorNumber, BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection);
			}
			else
			{
				controlledFloors = BuildingGenerator.sharedInstance.getFloorsBelowTarget(utilityFloorNumber, utilityFloorNumber % BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection);
			}
		}
		// Element 0 is treated as the bottom floor, and its Y is where every downward sweep stops.
		if (controlledFloors[0] != null)
		{
			BottomFloorWorldY = controlledFloors[0].gameObject.transform.position.y;
		}
	}
	#endregion Public
}
