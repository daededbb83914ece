/*
 * Handles people for the transport close-up. Tapping a person sends them to the elevator through
 * transportPerson, and refills add nothing. People are named in spawn order and never spawn on
 * floor number 1.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLService;

public class TransportCloseupScenePeopleManager : PeopleManager 
{
	private int _spawnCount = 0;
	
	protected override void personActionManifestDefaultRefill(PersonActionManifest manifest)
	{		
	}
	
	protected override void handlePersonAdded(Person person)
	{
		base.handlePersonAdded(person);
		
		person.PersonTapped += handlePersonTapped;
		// Names run PersonTr0, PersonTr1 and so on across all floors.
		person.gameObject.name = "PersonTr" + _spawnCount;
		_spawnCount++;
	}
	
	private void handlePersonTapped(Person person)
	{
		transportPerson(person);
	}
	
	protected override void removeEventListeners(Person person)
	{
		base.removeEventListeners(person);
	
		person.PersonTapped -= handlePersonTapped;
	}
	
	/// <summary>
	/// Tries up to 20 random x positions away from the shafts and keeps the first that is not
	/// within 0.2 of anyone on the floor. After 20 tries the last candidate is used even if it
	/// overlaps.
	/// </summary>
	protected override Vector3 getSpawnPos(SingleFloor singleFloor, int personIndex, int peopleCountForFloor)
	{
		float spawnTryX;
		int tryCount = 20;
		do
		{
			tryCount--;
			spawnTryX = ElevatorManager.sharedInstance.randomXPosAwayFromShaftsWithinCamera(singleFloor);
		}
		while (tryCount > 0 && potentialSpawnPosOverlapsAnotherPerson(spawnTryX, singleFloor));
	
		float yearth = singleFloor.floorBoundsWorld.min.y;
		
		float z = personPrefabNoKid.transform.position.z;
		
		Vector3 spawnWorldPos = new Vector3(spawnTryX, yearth, z);
		
		return spawnWorldPos;
	}
	
	protected bool potentialSpawnPosOverlapsAnotherPerson(float spawnX, SingleFloor singleFloor)
	{
		int peopleCount = singleFloor.people.Count;
		for (int i = 0; i < peopleCount; i++)
		{
			if (Mathf.Abs(singleFloor.people[i].transform.position.x - spawnX) < 0.2f)
			{
				return true;
			}
		}
		
		return false;
	}
	
	protected override bool canSpawn(SingleFloor singleFloor)
	{
		if (singleFloor.floorNumber == 1) return false;
		
		return base.canSpawn(singleFloor);
	}
}
