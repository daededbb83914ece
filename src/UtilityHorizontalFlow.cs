/*
 * Moves the horizontal front through every room branch under parentOfAllRooms once the vertical
 * level passes the trigger point. updateFlowFromVerticalPipe starts a fill only from Empty and an
 * empty only from Filled, with currentState as the guard. A fill sweeps the leftward branches from
 * the trigger X to the left edge, then the rightward branches to the right edge, one step per
 * frame. An empty clears the leftward branches at once and sweeps only the rightward ones.
 */
using System.Collections;
using UnityEngine;

public class UtilityHorizontalFlow : MonoBehaviour {

	public BuildingEnums.UtilityType utilityType;

	internal BuildingEnums.FillState currentState;
	const float offsetWithPositionToTriggerFill = 0.1f;
	const float offsetWithPositionToTriggerEmpty = 0.1f;

	public BuildingEnums.FillState State
	{
		get { return currentState; }
		set { currentState = value; }
	}

	const float fillSpeed = 3f;
	const float startMaterialFlowX = -1000f;
	const float endMaterialFlowX = 100f;

	float rightEdgeWorldX;
	float leftEdgeWorldX;

	/// <summary>
	/// Both offsets are 0.1, so the fill and empty trigger levels are the same height.
	/// </summary>
	private float LevelToTriggerFill{ get {return (positionToTriggerFill.position.y - offsetWithPositionToTriggerFill);} }
	public GameObject parentOfAllRooms;
	public Transform positionToTriggerFill;
	/// <summary>
	/// Start out as empty arrays so the loops do nothing before the first refresh.
	/// </summary>
	UtilityFlowPerRoom[] utilityBranches = new UtilityFlowPerRoom[0];
	UtilityFlowPerRoom_ToLeft[] utilityBranchesLeft = new UtilityFlowPerRoom_ToLeft[0];

	private float LevelToTriggerEmpty{ get {return (positionToTriggerFill.position.y - offsetWithPositionToTriggerEmpty );} }


	public void Start(){
		// One unit past the building's extents, so each sweep runs beyond the outermost pipe.
		rightEdgeWorldX = BuildingGenerator.buildingExtents.max.x + 1;
		leftEdgeWorldX = BuildingGenerator.buildingExtents.min.x - 1;
		updateListOfRoomBranches ();
	}

	/// <summary>
	/// With the trigger point at y 10, a level of 9.85 is below the 9.9 threshold; it starts
	/// internalFill if the state is Empty and is ignored while Filling.
	/// </summary>
	public void updateFlowFromVerticalPipe(float currentVerticalFlowY, bool isFilling){
		if (isFilling) {
			if (currentVerticalFlowY < LevelToTriggerFill) {
				triggerFill ();
			}
		} else {
			if (currentVerticalFlowY < LevelToTriggerEmpty) {
				triggerEmpty ();
			}
		}
	}

	/// <summary>
	/// Refreshes the branch lists first so that rooms added since the last pass are reset too.
	/// </summary>
	public void clearToEmpty(){
		updateListOfRoomBranches ();
		for (int i = 0; i < utilityBranches.Length; i++) {
			utilityBranches [i].clearToEmpty ();
		}

		for (int i = 0; i < utilityBranchesLeft.Length; i++) {
			utilityBranchesLeft [i].clearToEmpty ();
		}

		currentState = BuildingEnums.FillState.Empty;
	}

	public void setToFilledDirectly(){
		updateListOfRoomBranches ();
		for (int i = 0; i < utilityBranches.Length; i++) {
			utilityBranches [i].setFilledDirectly ();
		}

		for (int i = 0; i < utilityBranchesLeft.Length; i++) {
			utilityBranchesLeft [i].setFilledDirectly ();
		}

		currentState = BuildingEnums.FillState.Filled;
	}

	private void triggerFill()
	{
		if (currentState == BuildingEnums.FillState.Empty) {
			updateListOfRoomBranches ();
			StartCoroutine (internalFill ());
		}
	}

	private void triggerEmpty()
	{
		if (currentState == BuildingEnums.FillState.Filled) {
			StartCoroutine (internalEmpty ());
		}
	}

	/// <summary>
	/// Any utility type other than Water or Electricity leaves both lists unchanged.
	/// </summary>
	void updateListOfRoomBranches(){
		if (utilityType == BuildingEnums.UtilityType.Water) {
			utilityBranches = parentOfAllRooms.GetComponentsInChildren<WaterFlowPerRoom> ();
			utilityBranchesLeft = parentOfAllRooms.GetComponentsInChildren<WaterFlowPerRoom_ToLeft> ();
		} else {
			if (utilityType == BuildingEnums.UtilityType.Electricity) {
				utilityBranches = parentOfAllRooms.GetComponentsInChildren<ElectricityFlowPerRoom> ();
				utilityBranchesLeft = parentOfAllRooms.GetComponentsInChildren<ElectricityFlowPerRoom_ToLeft> ();
			}
		}
	}

	/// <summary>
	/// At 3 units per second, a trigger at x 0 with a left edge of -11 takes about 3.7 s before the
	/// rightward sweep begins. The state becomes Filled only after both sweeps finish.
	/// </summary>
	IEnumerator internalFill()
	{
		//start water flow from inner most water outlet
		currentState = BuildingEnums.FillState.Filling;
		float waterStreamXLeft = positionToTriggerFill.position.x;
		while (waterStreamXLeft >= leftEdgeWorldX) {
			for (int i = 0; i < utilityBranchesLeft.Length; i++) {
				utilityBranchesLeft [i].updateWithHorziontalFlow (waterStreamXLeft, true);
			}
			waterStreamXLeft -= fillSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}

		float waterStreamX = positionToTriggerFill.position.x;
		while (waterStreamX <= rightEdgeWorldX) {
			for (int i = 0; i < utilityBranches.Length; i++) {
				// Branches flagged isPipeBroken are skipped and keep whatever they last showed.
				if (utilityBranches[i].isPipeBroken == false) {
					utilityBranches [i].updateWithHorziontalFlow (waterStreamX, true);
				}
			}
			waterStreamX += fillSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		currentState = BuildingEnums.FillState.Filled;
	}

	IEnumerator internalEmpty()
	{
		currentState = BuildingEnums.FillState.Emptying;
		// Leftward branches are emptied instantly; only the rightward side animates the emptying.
		for (int i = 0; i < utilityBranchesLeft.Length; i++) {
			utilityBranchesLeft [i].clearToEmpty ();
		}
		float waterStreamX = positionToTriggerFill.position.x;
		while (waterStreamX <= rightEdgeWorldX) {
			for (int i = 0; i < utilityBranches.Length; i++) {
				if (utilityBranches[i].isPipeBroken == false) {
					utilityBranches [i].updateWithHorziontalFlow (waterStreamX, false);
				}
			}
			waterStreamX += fillSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		currentState = BuildingEnums.FillState.Empty;
	}
}
