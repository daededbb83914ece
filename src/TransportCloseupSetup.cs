/*
 * When the building generator reports that it is initialized, gives each configured elevator bank
 * one elevator, registers it with elevatorManager and places it at the first floor. The floor
 * count used comes from the generator's shared instance rather than from the event argument.
 */
using UnityEngine;

public class TransportCloseupSetup : MonoBehaviour
{
	public ElevatorManager elevatorManager;
	public ElevatorBank[] elevatorBanks;
	public TransportCloseupScenePeopleManager peopleManager;
	
	void OnEnable()
	{
		BuildingGenerator.BuildingGeneratorInitialized += BuildingGenerator_BuildingGeneratorInitialized;
	}
	void OnDisable()
	{
		BuildingGenerator.BuildingGeneratorInitialized -= BuildingGenerator_BuildingGeneratorInitialized;
	}
	
	void BuildingGenerator_BuildingGeneratorInitialized (BuildingGenerator buildingGenerator)
	{
		SingleFloor firstFloor = buildingGenerator.firstFloor();
		int floorCount = BuildingGenerator.sharedInstance.floorCount;
		foreach (ElevatorBank elevatorBank in elevatorBanks)
		{
			elevatorBank.initializeWithElevatorCount(1);
			elevatorManager.addElevatorBank(elevatorBank);
			elevatorManager.elevatorBankMovedToFloor(elevatorBank, firstFloor, floorCount);
		}
	}
}
