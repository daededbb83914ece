/*
 * Lays out the elevator banks under this object once the building generator reports its first
 * floors. That event runs init and subscribes to floor moves, and each move then refits every bank
 * to the current floor count. Disabling drops both subscriptions.
 */
using UnityEngine;

public class MainViewElevatorSetup : MonoBehaviour {

	public NavigationController navigationController;
	public ElevatorManager elevatorManager;

	private ElevatorBank[] _elevatorBanks;

	void OnEnable() {
		BuildingGenerator.BuildingGeneratorInitialFloorsCreated += BuildingGenerator_BuildingGeneratorInitialFloorsCreated;
	}
	void OnDisable() {
		BuildingGenerator.BuildingGeneratorInitialFloorsCreated -= BuildingGenerator_BuildingGeneratorInitialFloorsCreated;
		BuildingGenerator.BuildingGeneratorFloorsMoved -= BuildingGenerator_BuildingGeneratorFloorsMoved;

	}


	void BuildingGenerator_BuildingGeneratorInitialFloorsCreated (BuildingGenerator buildingGenerator)
	{
		BuildingGenerator.BuildingGeneratorFloorsMoved += BuildingGenerator_BuildingGeneratorFloorsMoved;
		init();
	}
	void BuildingGenerator_BuildingGeneratorFloorsMoved (BuildingGenerator buildingGenerator)
	{
		resizeElevators();
	}

	void resizeElevators() {
		int floorCount = BuildingGenerator.sharedInstance.floorCount;
		SingleFloor firstFloor = BuildingGenerator.sharedInstance.firstFloor();
		// Does nothing before init has collected the banks or while the building has no floors.
		for(int i = 0; floorCount != 0 && _elevatorBanks != null && i < _elevatorBanks.Length; i++) {
			elevatorManager.elevatorBankMovedToFloor(_elevatorBanks[i],firstFloor,floorCount);
		}
	}

	void init() {	
		int floorCount = BuildingGenerator.sharedInstance.floorCount;
		// With no floors yet, the banks are never collected, so later floor moves also do nothing.
		if(floorCount != 0) {
			SingleFloor firstFloor = BuildingGenerator.sharedInstance.firstFloor();
			_elevatorBanks = GetComponentsInChildren<ElevatorBank>();
			// Aligns this object with the bottom edge of the first floor's world bounds before the
			// banks are fitted against that floor.
			transform.SetPositionY(firstFloor.floorBoundsWorld.min.y);
			
			foreach(ElevatorBank eb in _elevatorBanks) {			
				// Each bank starts with one elevator and is registered with the manager and fitted
				// to the floor range before its pattern is set from spawnedElevator.
				eb.initializeWithElevatorCount(1);
				elevatorManager.addElevatorBank(eb);
				elevatorManager.elevatorBankMovedToFloor(eb,firstFloor,floorCount);
				
				ElevatorPatternChange elevatorPatternChange = eb.gameObject.GetComponent<ElevatorPatternChange>();
				// a new building numbers its banks' patterns; a loaded one keeps the pattern its file restored
				elevatorPatternChange.usePatternWithIndex(string.IsNullOrEmpty(NavigationState.gameIdentifier) ? eb.spawnedElevator.elevatorNumber : (int)elevatorPatternChange.patternType);
			}
		}
	}

}
