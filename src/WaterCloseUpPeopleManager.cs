/*
 * Handles people for the water close-up. It spawns them only on visible non-utility floors, spread
 * over equal x slots between the toilet area and the right edge of the screen. Tapping a person
 * queues the toilet, hand washing and a walk to a random spot outside the toilet, unless those
 * actions are already pending, and records the person as tapped. Refills then make tapped people
 * sometimes walk, while everyone else idles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures.Simple;

public class WaterCloseUpPeopleManager : PeopleManager
{
	public new					FloorVisibility floorVisibility;
	
	
	/// <summary>
	/// Only the keys are used: a person present here has been tapped at least once.
	/// </summary>
	private Dictionary<Person, bool> _personsTappedToStartWalking = new Dictionary<Person, bool>();

	
	protected override void Awake()
	{
		base.Awake();
		
		if (_debugging)
		{
			generatePeoplePerFloor = 1;
		}
	}
	
	protected override void handlePersonAdded(Person person)
	{
		base.handlePersonAdded(person);
		
		person.PersonTapped += handlePersonTapped;
		
		person.updateDirectionFacing((UnityEngine.Random.value > 0.5f) ? 0f : 180);
	}
	
	private void handlePersonTapped(Person person)
	{
		// The bathroom is the room at index 0 on the person's floor.
		Bathroom bathroom = BuildingGenerator.sharedInstance.getRoomIndex(person.FloorIndex, 0).gameObject.GetComponent<Bathroom>();
		
		if (person.manifest.containsActionsOfType(typeof(UseToiletPersonAction)) == false &&
			person.manifest.containsActionsOfType(typeof(WashHandsPersonAction)) == false)
		{
			List<AbstractPersonAction> actions = new List<AbstractPersonAction>();
			actions.Add(new UseToiletPersonAction(bathroom, person));
			actions.Add(new WashHandsPersonAction(bathroom, person));
			actions.Add(new MoveToPersonAction(person, getRandomXPositionOutsideToilet(), true));
			
			// These go in front of whatever the person was doing, cancelling the current action.
			person.manifest.appendActions(actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
		}
		
		if(_personsTappedToStartWalking.ContainsKey(person) == false)
		{
			_personsTappedToStartWalking.Add(person, true);
		}
	}
	
	private float getRandomXPositionOutsideToilet()
	{
		float toiletWidth = BuildingGenerator.sharedInstance.getFloor(0).floorCreator.GetWholeRoomSize();
		// The left bound sits 1.5 toilet widths plus 0.07 in from the building edge. The upper
		// bound reaches half a toilet width past the right screen edge.
		float leftBorderAtX = BuildingGenerator.buildingExtents.min.x + toiletWidth * 1.5f + 0.07f;
		
		float rightBorderAtX = Camera.main.ViewportToWorldPoint(Vector3.right).x;
		
		return UnityEngine.Random.Range(leftBorderAtX, rightBorderAtX + toiletWidth * 0.5f);
	}
	
	protected override void personActionManifestDefaultRefill(PersonActionManifest manifest)
	{
		// A tapped person has a 50% chance of walking and then idling 2 or 3. Otherwise the person
		// idles 3 to 9, because the integer Random.Range excludes its max.
		if(_personsTappedToStartWalking.ContainsKey(manifest.person) && UnityEngine.Random.value > 0.5f)
		{
			manifest.appendAction(new MoveToPersonAction(manifest.person, getRandomXPositionOutsideToilet(), true), PersonActionManifest.AppendBehavior.AppendToEnd);
			manifest.appendAction(new IdlePersonAction(manifest.person, UnityEngine.Random.Range(2, 4)), PersonActionManifest.AppendBehavior.AppendToEnd);
		}
		else
		{
			manifest.appendAction(new IdlePersonAction(manifest.person, UnityEngine.Random.Range(3, 10)), PersonActionManifest.AppendBehavior.AppendToEnd);
		}
	}
	
	protected override bool canSpawn(SingleFloor singleFloor)
	{
		if (singleFloor.floorType == BuildingEnums.FloorType.Utility) return false;
	
		// Unlike the base, this does not check peopleAddedToThisFloor. Outside debugging only
		// visible floors spawn; in debugging only floor number 5 does.
		if(!_debugging)	return floorVisibility.isFloorVisible(singleFloor.floorNumber);
		
		return (singleFloor.floorNumber == 5);
	}
	
	protected override int randomizePeopleCountForFloor(SingleFloor singleFloor)
	{
			// Floor indices 5 and 6 on a narrow screen (aspect below 0.7) always get exactly three
			// people.
			if (singleFloor.indexOfFloor > 4 && singleFloor.indexOfFloor < 7)
				{
					if (Camera.main.aspect < 0.7f)
					{
						return 3;
					}
				}
				
				return base.randomizePeopleCountForFloor(singleFloor);
	}
	
	protected override Vector3 getSpawnPos(SingleFloor singleFloor, int personIndex, int peopleCountForFloor)
	{
		Rect floorRectWorld = singleFloor.floorBoundsWorld;
	
		float toiletWidth = BuildingGenerator.sharedInstance.getFloor(0).floorCreator.GetWholeRoomSize();
		float leftBorderAtX = floorRectWorld.min.x + toiletWidth * 1.5f + 0.07f;
		
		float rightBorderAtX = Camera.main.ViewportToWorldPoint(Vector3.right).x;
		
		if (singleFloor.indexOfFloor > 4 && singleFloor.indexOfFloor < 7)
		{
			rightBorderAtX -= 0.25f;
		}
		
		// The span is split into one equal slot per person, and each person gets a random x inside
		// their own slot. For example, a span of 3 with 3 people gives slots of 1, so person 1
		// lands between left + 1 and left + 2.
		float distance = rightBorderAtX - leftBorderAtX;
		
		float splitDistance = distance / (float)peopleCountForFloor;
		float randomX = UnityEngine.Random.Range(leftBorderAtX + splitDistance * (float)personIndex, leftBorderAtX + splitDistance * (float)personIndex + splitDistance);
		
		float yearth = floorRectWorld.min.y;
		
		float z = singleFloor.transform.position.z;
		
		Vector3 spawnWorldPos = new Vector3(randomX, yearth, z);
		
		return spawnWorldPos;
	}
	
	protected override void removeEventListeners(Person person)
	{
		base.removeEventListeners(person);
		
		person.PersonTapped -= handlePersonTapped;
		
		_personsTappedToStartWalking.Remove(person);
	}
}
