/*
 * Spawns people onto building floors and tracks them. In Awake it subscribes to the building
 * generator's floor events and to the person add and remove events. A floor that is added or
 * retyped gets a random batch of people through the overridable canSpawn, count and position
 * hooks. Each added person is stored in _persons and given a manifest refill handler that
 * subclasses override, and removal undoes both. transportPerson sends a person to the elevator,
 * and elevator queue refills happen only while the people count is under a cap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures.Simple;

public class PeopleManager : MonoBehaviour 
{
	public ElevatorManager 		elevatorManager;
	/// <summary>
	/// This is the base count per floor. generatePeoplePerFloorAddRandom adds from 0 up to that
	/// many extra, inclusive.
	/// </summary>
	public int 					generatePeoplePerFloor;
	public int 					generatePeoplePerFloorAddRandom;
	public Person 				personPrefabNoKid;
	public Person 				personPrefabWithKids;
	public bool 				addSimplePanToPeople;
	
	/// <summary>
	/// When false, initializeFloor gives no people to floors flagged isBuiltByDefault.
	/// </summary>
	public bool 				generatePeopleOnDefaultFloors = true;
	public bool 				hasKidsInScene 				  = true;

	
	public delegate void TappedPersonForElevatorEvent();
	public static event TappedPersonForElevatorEvent TappedPersonForElevator;
	
	
	/// <summary>
	/// When true, the base count puts exactly one person on floor number 8 and none anywhere else.
	/// </summary>
	protected bool 				_debugging;
	protected List<Person>		_persons = new List<Person>();
	
	
	protected virtual void OnEnable()
	{
	}
	
	protected virtual void OnDisable()
	{
	}
	
	/// <summary>
	/// Subscriptions are made here and removed only in OnDestroy, so they stay active while the
	/// component is disabled.
	/// </summary>
	protected virtual void Awake()
	{
		BuildingGenerator.BuildingGeneratorFloorAdded 			+= BuildingGenerator_BuildingGeneratorFloorAdded;
		BuildingGenerator.BuildingGeneratorFloorRemoved 		+= BuildingGenerator_BuildingGeneratorFloorRemoved;
		BuildingGenerator.BuildingGeneratorInitialFloorsCreated += BuildingGenerator_InitialFloorsCreated;
		BuildingGenerator.BuildingGeneratorFloorTypesChanged    += BuildingGenerator_BuildingGeneratorFloorTypesChanged;
		
		Person.PersonAdded 										+= handlePersonAdded;
		Person.PersonRemoved 									+= handlePersonRemoved;
		
		if(elevatorManager)
		{
			elevatorManager.RequestQueueRefill += handleQueueRefillRequest;
		}
	}
	
	protected virtual void Start()
	{
	}
	
	protected virtual void OnDestroy()
	{
		BuildingGenerator.BuildingGeneratorFloorAdded -= BuildingGenerator_BuildingGeneratorFloorAdded;
		BuildingGenerator.BuildingGeneratorFloorRemoved -= BuildingGenerator_BuildingGeneratorFloorRemoved;
		BuildingGenerator.BuildingGeneratorInitialFloorsCreated -= BuildingGenerator_InitialFloorsCreated;
		BuildingGenerator.BuildingGeneratorFloorTypesChanged -= BuildingGenerator_BuildingGeneratorFloorTypesChanged;
		
		Person.PersonAdded 										-= handlePersonAdded;
		Person.PersonRemoved 									-= handlePersonRemoved;

		if(elevatorManager)
		{
			elevatorManager.RequestQueueRefill -= handleQueueRefillRequest;
		}
		
		
		// Detaches the refill handler from every person still tracked.
		foreach(Person person in _persons)
		{
			removeEventListeners(person);
		}
	}
	
	protected virtual void BuildingGenerator_BuildingGeneratorFloorRemoved(BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
	}
	
	protected virtual void BuildingGenerator_BuildingGeneratorFloorAdded(BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
		initializeFloor(singleFloor);
	}

	protected virtual void BuildingGenerator_InitialFloorsCreated(BuildingGenerator buildingGenerator)
	{
	}

	private void initializeFloor(SingleFloor singleFloor)
	{
		if (!singleFloor.isBuiltByDefault || generatePeopleOnDefaultFloors)
		{
			generateRandomPeopleForFloor(singleFloor);
		}
	}
	
	/// <summary>
	/// Re-runs initializeFloor on every floor. The base canSpawn refuses floors already marked
	/// peopleAddedToThisFloor, so those floors do not get a second batch.
	/// </summary>
	private void BuildingGenerator_BuildingGeneratorFloorTypesChanged(BuildingGenerator buildingGenerator)
	{
		for (int i = 0; i < buildingGenerator.singleFloors.Count; i++)			
		{
			initializeFloor(buildingGenerator.singleFloors[i]);
		}
	}
	
	/// <summary>
	/// Undoes handlePersonAdded: removes the person from its floor's list, drops the refill
	/// subscription and stops tracking it.
	/// </summary>
	protected virtual void handlePersonRemoved(Person person)
	{
		SingleFloor singleFloor = BuildingGenerator.sharedInstance.getFloor(person.FloorIndex);
		
		singleFloor.people.Remove(person);
		removeEventListeners(person);
		
		_persons.Remove(person);
	}
	
	protected virtual void handlePersonAdded(Person person)
	{
		person.peopleManager = this;
		
		// Adds a pan gesture with a 0.3 movement threshold that reports to the person's object
		// through SendMessage.
		if (addSimplePanToPeople)
		{
			SimplePanGesture pan = person.GetOrAddComponent<SimplePanGesture>();
			pan.SendMessageTarget = person.gameObject;
			pan.UseSendMessage = true;
			pan.MovementThreshold = 0.3f;
	  	}
	  	
		person.manifest.PersonActionManifestRefillRequest += personActionManifestDefaultRefill;

	
		_persons.Add(person);
	}
	
	protected virtual void personActionManifestDefaultRefill(PersonActionManifest manifest)
	{
	}
	
	protected virtual void generateRandomPeopleForFloor(SingleFloor singleFloor)
	{
		if (canSpawn(singleFloor) == false)
			return;
	
		int peopleCountForFloor = randomizePeopleCountForFloor(singleFloor);

		Person personPrefab;
		
		// Residential floors use the kids prefab only when hasKidsInScene is set; every other case
		// uses the no-kid prefab.
		if (singleFloor.floorType == BuildingEnums.FloorType.Residential && hasKidsInScene)
		{
			personPrefab = personPrefabWithKids;
		}
		else if (singleFloor.floorType == BuildingEnums.FloorType.Residential && !hasKidsInScene)
		{
			personPrefab = personPrefabNoKid;		
		}
		else if (singleFloor.floorType == BuildingEnums.FloorType.Office)
		{
			personPrefab = personPrefabNoKid;		
		}
		else
		{
			personPrefab = personPrefabNoKid;		
		}
		
		// Each person is placed by getSpawnPos, parented to the floor and given the floor's index.
		// _persons is filled only in handlePersonAdded, not here.
		for (int i = 0; i < peopleCountForFloor; i++)
		{
			Person person = Instantiate(personPrefab, getSpawnPos(singleFloor, i, peopleCountForFloor), Quaternion.identity) as Person;
			
			person.transform.parent = singleFloor.transform;
			person.FloorIndex = singleFloor.indexOfFloor;
			
			singleFloor.people.Add(person);
		}
		
		// Marks the floor so the base canSpawn refuses it from now on.
		singleFloor.peopleAddedToThisFloor = true;
	}
	
	protected virtual int randomizePeopleCountForFloor(SingleFloor singleFloor)
	{
		if (_debugging)
		{
			if (singleFloor.floorNumber == 8)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			// The integer Random.Range excludes its upper bound, hence the +1. For example, 3 and
			// 2 give 3 to 5 people.
			return generatePeoplePerFloor + UnityEngine.Random.Range(0, generatePeoplePerFloorAddRandom+1);
		}
	}
	
	protected virtual bool canSpawn(SingleFloor singleFloor)
	{
		if (singleFloor.floorType == BuildingEnums.FloorType.Utility || singleFloor.peopleAddedToThisFloor == true)
			return false;
		
		return true;
	}
	
	protected virtual Vector3 getSpawnPos(SingleFloor singleFloor, int personIndex = -1, int peopleCountForFloor = -1)
	{
		Rect floorRectWorld = singleFloor.floorBoundsWorld;
		float personWidthInWorldSpace = singleFloor.floorCreator.roomWidth * 0.75f;
		// Keeps x at least 0.75 room widths inside each floor edge. y is the floor bottom and z
		// copies the no-kid prefab's depth.
		float randomX = UnityEngine.Random.Range(floorRectWorld.min.x + personWidthInWorldSpace, floorRectWorld.max.x - personWidthInWorldSpace);
		
		float yearth = floorRectWorld.min.y;
		
		float z = personPrefabNoKid.transform.position.z;
		
		Vector3 spawnWorldPos = new Vector3(randomX, yearth, z);
		
		return spawnWorldPos;
	}
	
	protected virtual void removeEventListeners(Person person)
	{
		person.manifest.PersonActionManifestRefillRequest -= personActionManifestDefaultRefill;
	}
	
	/// <summary>
	/// Raises the static tap event, then puts a ride to the ground floor and leave plan in front of
	/// the person's actions unless they already have an elevator ride. It calls an elevator if none
	/// is ready or heading to the floor, then moves the floor queue onto the best elevator.
	/// </summary>
	protected virtual void transportPerson(Person person)
	{
		if (TappedPersonForElevator != null) {
						TappedPersonForElevator ();
				}
		if (person.manifest.containsActionsOfType(typeof(CallAndRideElevatorPersonAction)) == false)
		{
			person.manifest.appendActions(PersonActionFactory.useElevatorToGroundFloorAndLeaveBuilding(person), PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
		}
		
		SingleFloor floor = BuildingGenerator.sharedInstance.getFloor(person.FloorIndex);		

		if (elevatorManager.elevatorsReadyOrTravellingToFloor(person.FloorIndex) == false)
		{
			elevatorManager.sendAnElevatorToFloor(person.FloorIndex);
		}
		elevatorManager.personLeavesQueueAndRidesBestElevator(floor.elevatorPeopleQueue);
	}
	
	private void handleQueueRefillRequest(ElevatorPeopleQueue queue)
	{
		if (!PeopleLimitExceeded())
		{
			queue.fillQueue(false);	
		}
	}

	private bool PeopleLimitExceeded()
	{
		// The cap is TopFloorNumber × (base + random extra + 3). For example, 10 floors with 3 and
		// 2 give 80, and refills stop once 80 people are tracked.
		int peopleAmountPerFloor = generatePeoplePerFloor + generatePeoplePerFloorAddRandom + 3;
		int totalPeopleMax = BuildingGenerator.sharedInstance.TopFloorNumber * peopleAmountPerFloor;

		return _persons.Count >= totalPeopleMax;
	}
}
