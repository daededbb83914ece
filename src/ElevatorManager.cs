/*
 * Acts as the scene-wide coordinator for elevator banks. When a spawn event arrives, it registers
 * the new bank and fits it to a range of floors starting at the floor where it was placed. That
 * range is at least five floors unless an explicit count is given. It can merge a bank into an
 * overlapping one, or split the building evenly among all banks. For riders, it takes the first
 * queued call, picks a bank through bestElevatorBankForCall, moves the person into that bank's car
 * and asks for the queue to be refilled. It also provides the horizontal limits of the bank area,
 * so people can be placed clear of the shafts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ElevatorManager : MonoBehaviour 
{
	public List<ElevatorBank> elevatorBanks = new List<ElevatorBank>();
	private const int ELEVATOR_BANK_MIN_SIZE = 5;

	/// <summary>
	/// Starts with an empty handler, so raising the event needs no null check.
	/// </summary>
	public event ElevatorManagerQueueEvent RequestQueueRefill = (queue) => {};

	public delegate void ElevatorManagerQueueEvent( ElevatorPeopleQueue queue );

	private static ElevatorManager _instance;

	/// <summary>
	/// Finds the manager lazily with FindObjectOfType; OnDestroy clears the cache so a later scene
	/// looks it up again.
	/// </summary>
	public static ElevatorManager sharedInstance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = FindObjectOfType<ElevatorManager>();
			}
			return _instance;
		}
	}

	IEnumerator Start()
	{
		// Waiting until the end of the first frame lets other objects finish their own startup
		// before the ground floor is read.
		yield return new WaitForEndOfFrame();

		if ( BuildingGenerator.sharedInstance != null )
		{
			SingleFloor groundFloor = BuildingGenerator.sharedInstance.firstFloor();

			if ( groundFloor != null )
			{
				if ( groundFloor.elevatorPeopleQueue != null )
				{
					groundFloor.elevatorPeopleQueue.autoFillQueue = true;
					// The ground-floor queue starts at its full size and keeps refilling; in the
					// closeup view it is filled right away.
					groundFloor.elevatorPeopleQueue.startWithCountInQueue = groundFloor.elevatorPeopleQueue.sizeOfQueue;
					if ( BuildingGenerator.sharedInstance.isCloseup )
					{
						groundFloor.elevatorPeopleQueue.fillQueue( true );
					}
				}
			}
		}
	}

	void OnEnable()
	{
		SpawnElevatorAndBank.ElevatorBankSpawned += handleElevatorSpawned;
	}

	void OnDisable()
	{
		SpawnElevatorAndBank.ElevatorBankSpawned -= handleElevatorSpawned;
	}

	void handleElevatorSpawned(ElevatorBank elevatorBank, SingleFloor singleFloor)
	{
		addElevatorBank( elevatorBank );
		elevatorBankMovedToFloor( elevatorBank, singleFloor ); // no floors-count-override, maintain 5 floor rule
	}

	public void addElevatorBank( ElevatorBank elevatorBank )
	{
		elevatorBank.elevatorManager = this;
		elevatorBanks.Add( elevatorBank );
	}

	public void removeElevatorBank( ElevatorBank elevatorBank )
	{
		// Destroy happens at the end of the frame, so the object is deactivated first; this runs
		// the bank's OnDisable right away and detaches its static event handlers.
		elevatorBank.gameObject.SetActive( false );
		elevatorBanks.Remove( elevatorBank );
		Destroy(elevatorBank.gameObject);
	}

	public void elevatorBankMovedToFloor( ElevatorBank elevatorBank, SingleFloor singleFloor, int floorsForElevatorCount = -1 )
	{

		BuildingGenerator buildingGenerator = BuildingGenerator.sharedInstance;
		int floorCount = buildingGenerator.floorCount;

		int floorIndex = singleFloor.indexOfFloor;

		// The count is at least the lesser of the floors remaining and 5. For example, with 20
		// floors, index 17 gives 3 and index 2 gives 5, while an override of 8 at index 2 gives 8.
		floorsForElevatorCount = Mathf.Max( Mathf.Min( floorCount - floorIndex, ELEVATOR_BANK_MIN_SIZE ), floorsForElevatorCount );

		// gets the floors for this elevatorBank
		List <SingleFloor> floors = BuildingGenerator.sharedInstance.singleFloors.GetRange( floorIndex, floorsForElevatorCount );
		elevatorBank.totalFloors = floors;

		elevatorBank.transform.SetPositionY( singleFloor.floorBoundsWorld.min.y );
		// totalFloors is assigned before the resize because the resize reads it.
		elevatorBank.resizeElevatorBank();

	}

	// Finds an overlapping bank and merges this bank into it
	public bool mergeElevatorBankWithTouchingBank( ElevatorBank elevatorBank )
	{

		Bounds bnds = elevatorBank.areaCollider.bounds;
		// Checks only colliders on the bank's own layer that overlap its touch area.
		Collider2D[] overlaps = Physics2D.OverlapAreaAll( bnds.min, bnds.max, 1 << elevatorBank.gameObject.layer );

		ElevatorBank overlappedBank = null;

		// Stops at the first overlap that belongs to a different registered bank; the bank's own
		// collider and colliders of unregistered banks are skipped.
		for ( int i = 0; overlappedBank == null && overlaps != null && i < overlaps.Length; i ++ )
		{
			if ( overlaps[ i ] != elevatorBank.areaCollider )
			{
				overlappedBank = overlaps[ i ].GetComponentInParent<ElevatorBank>();

				if ( overlappedBank == elevatorBank || !elevatorBanks.Contains( overlappedBank ) )
				{
					overlappedBank = null;
				}
			}
		}

		if ( overlappedBank != null )
		{
			// build up combined total
			SingleFloor bottomMostFloor, topMostFloor;
			List<SingleFloor> shorterBankFloors = elevatorBank.totalFloors;
			List<SingleFloor> longerBankFloors = overlappedBank.totalFloors;

			// The merged range runs from the lower first floor to the higher last floor; banks on
			// floors 3–7 and 6–12 become one bank on 3–12, which is 12 + 1 - 3 = 10 floors.
			if ( shorterBankFloors[ 0 ].indexOfFloor < longerBankFloors[ 0 ].indexOfFloor )
			{
				bottomMostFloor = shorterBankFloors[ 0 ];
			}
			else
			{
				bottomMostFloor = longerBankFloors[ 0 ];
			}

			if ( shorterBankFloors[ shorterBankFloors.Count - 1 ].indexOfFloor > longerBankFloors[ longerBankFloors.Count - 1 ].indexOfFloor )
			{
				topMostFloor = shorterBankFloors[ shorterBankFloors.Count - 1 ];
			}
			else
			{
				topMostFloor = longerBankFloors[ longerBankFloors.Count - 1 ];
			}

			// The bank that moved is destroyed and the overlapped bank takes over the combined
			// range.
			removeElevatorBank( elevatorBank );

			elevatorBankMovedToFloor( overlappedBank, bottomMostFloor, topMostFloor.indexOfFloor + 1 - bottomMostFloor.indexOfFloor );
			return true;
		}

		return false;

	}

	public void distributeElevatorCoverage()
	{
		// With no banks the loop does not run, so there is no division by zero below.
		for ( int i = elevatorBanks.Count, j = 0; j < i; j++ )
		{
			recalculateElevatorCoverage( j, j == ( i - 1) );
		}
	}

	private void recalculateElevatorCoverage( int index, bool isLastElevator  )
	{
		BuildingGenerator b = BuildingGenerator.sharedInstance;
		int elevatorCount = elevatorBanks.Count;
		// Example with 17 floors and 3 banks, giving a quotient of 5: bank 0 gets floors 0–5, bank
		// 1 gets 5–10, and the last bank gets 5 + 17 % 3 = 7 floors, 10–16. Each bank except the
		// last shares its top floor with the next bank.
		int floorQuotient = b.floorCount / elevatorCount;

		int startIndex = index * floorQuotient;

		if ( isLastElevator )
		{
			floorQuotient += b.floorCount % elevatorCount;
		}

		// trying to get the overlap back...
		List<SingleFloor> floors = b.getFloors( startIndex, floorQuotient + ( isLastElevator ? 0 : 1 ) );
		elevatorBanks[ index ].totalFloors = floors;
		elevatorBanks[ index ].resizeElevatorBank();
	}


	/*	finds the ElevatorBank + Elevator,
	 *	based on distance, availability, and convenience...
	 * 	then returns the ElevatorBank or null
	*/
	public ElevatorBank bestElevatorBankForCall( ElevatorCall call )
	{
		// Only banks whose latest car is already on the caller's floor and ready to take people
		// are considered.
		int elevatorBankCount = elevatorBanks.Count;

		// hold all qualified elevatorBanks
		List<ElevatorBank> finalChoices = new List<ElevatorBank> ( elevatorBankCount );
		// closest elevator to person
		List<ElevatorBank> sortableChoicesByDistance = new List<ElevatorBank>();

		for ( int i = 0; i < elevatorBankCount; i++ )
		{
			if ( call != null && call.caller.person != null)
			{
				bool testTransportHack = elevatorBanks[ i ].spawnedElevator.currentFloorIndex == call.caller.person.FloorIndex &&
					elevatorBanks[ i ].spawnedElevator.readyToReceivePeople;
				if ( testTransportHack ) // immediate add hack elevator is already on this floor
				{
						sortableChoicesByDistance.Add( elevatorBanks[ i ] );
				}
			}
			else
			{
				// should not happen any more...
				Debug.Assert( false );
			}
		}

		// SMART: Filters from distance sorted elevator set...
		if ( call != null && call.caller.person != null )
		{
			sortableChoicesByDistance.Sort( (a, b) => 
				{
					float aDelta = Mathf.Abs( a.transform.position.x - b.transform.position.x );
					// Two banks less than 0.4 apart in x are treated as equal; otherwise the bank
					// closer to the person comes first.
					if ( aDelta < 0.4f ) // close to the same range, then npc is geographically isolated, treat them as equal...
					{
						return 0;
					}
					else
					{
						float aValue = Mathf.Abs( a.transform.position.x - call.caller.person.transform.position.x );
						float bValue = Mathf.Abs( b.transform.position.x - call.caller.person.transform.position.x );

						return aValue.CompareTo( bValue );
					}
				} );

			for (int i =0; i < sortableChoicesByDistance.Count; i++)
			{
                ElevatorBank elev = sortableChoicesByDistance[i];

				// if an elevator of this bank can take the call immediately return it...
				if ( elev.elevatorMatchingCall( call ) )
				{
					return elev;// instant service...
				}
				else if ( elev.hasAccessToFloor( call.caller.person.FloorIndex ) &&
						elev.hasAccessToFloor( call.destinationFloorIndex ) )
				{
					finalChoices.Add( elev ); // if we can make it on the first one add it...
				}
			}

			if ( finalChoices.Count > 0 )
			{
                ElevatorBank result = finalChoices[ 0 ];
                return result;
			}
		}
		// Returns null when no bank qualifies, and when the call or its person is missing.
		return null; // with next floor or previous floor we won't always FIND the person we are trying to pickup.
	}


	public void personLeavesQueueAndRidesBestElevator( ElevatorPeopleQueue peopleQueue )
	{
		// Only the first call is tried; the second call is used only when the first one has no
		// person.
		List <ElevatorCall > elevatorCalls = peopleQueue.callsQueue;
		if ( elevatorCalls != null && elevatorCalls.Count > 0 )
		{
			ElevatorCall firstCall = peopleQueue.callsQueue[ 0 ];

			if ( firstCall != null && firstCall.caller.person != null)
			{
                ElevatorBank firstBestELevatorBank = bestElevatorBankForCall( firstCall );
				if ( firstBestELevatorBank == null )
				{
					return;
				}

                personLeavesQueueAndRidesElevator(firstBestELevatorBank.spawnedElevator, peopleQueue);
			}
			else if ( peopleQueue.callsQueue.Count > 1 )
			{
				ElevatorCall secondCall = peopleQueue.callsQueue[ 1 ];

				if ( secondCall !=null && secondCall.caller.person != null)
				{
                    ElevatorBank secondBestELevatorBank = bestElevatorBankForCall( secondCall );
					if ( secondBestELevatorBank == null )
					{
						return;
					}

                    personLeavesQueueAndRidesElevator(secondBestELevatorBank.spawnedElevator, peopleQueue);
				}
			}
		}
	}

	// public so that ElevatorBank can call this for people on elevator initial
	public void personLeavesQueueAndRidesElevator( Elevator elevator, ElevatorPeopleQueue peopleQueue )
	{
        ElevatorCall call = peopleQueue.pop();

		if ( call != null && !elevator.elevatorBank.hasAccessToFloor(call.destinationFloorIndex) )
		{
			// Random.Range with integers leaves out the upper bound, so the new destination is
			// drawn from entries 1 to Count-1 and never from entry 0, which ElevatorPatternChange
			// always fills with the bank's first floor.
			int randIndex = UnityEngine.Random.Range( 1, elevator.elevatorBank.selectableFloors.Count );
			call.destinationFloorIndex = elevator.elevatorBank.selectableFloors[ randIndex ];

		}

		if ( call != null )
		{
            // hides them and adds call to list
            elevator.walkIntoElevator(call, peopleQueue);

			// The destination's shaft light turns on and the doors open only after the rider has
			// been added to the car.
			elevator.elevatorBank.toggleShaftLights( call.destinationFloorIndex, true );
			elevator.openDoors();

			if ( peopleQueue.autoFillQueue == true )
			{
				RequestQueueRefill( peopleQueue );
			}
		}
	}

	/// <summary>
	/// True when some bank's latest car is either on that floor and ready, or busy with that floor
	/// as its target.
	/// </summary>
	public bool elevatorsReadyOrTravellingToFloor( int floorIndex )
	{
		for( int i = elevatorBanks.Count, j = 0; j < i; j++ )
		{
			if ( elevatorBanks[ j ].spawnedElevator.currentFloorIndex == floorIndex && elevatorBanks[ j ].spawnedElevator.readyToReceivePeople )
			{
				return true;
			}
			else if ( elevatorBanks[ j ].spawnedElevator.readyToReceivePeople == false && elevatorBanks[ j ].spawnedElevator.getTargetFloor() == floorIndex )
			{
				return true;	
			}
		}
		return false;
	}

	// sends another elevator OR that pickup person from the floor still, and sends to the destination
	public void sendAnElevatorToFloor( int floorIndex )
	{
		// A ready car that can reach the floor is preferred; failing that, any car that can reach
		// it gets the stop added; if no bank can reach the floor, nothing happens.
		int elevatorCount = elevatorBanks.Count;
		// Try to find an ideal idle...
		for ( int i = 0; i < elevatorCount; i++ )
		{
			if ( elevatorBanks[ i ].hasAccessToFloor( floorIndex ) && elevatorBanks[ i ].spawnedElevator.readyToReceivePeople )
			{
				elevatorBanks[ i ].spawnedElevator.manualAddDestination( floorIndex );
				return;
			}
		}

		// Try to find an ideal busy...
		for ( int i = 0; i < elevatorCount; i++ )
		{
			if ( elevatorBanks[ i ].hasAccessToFloor( floorIndex ) )
			{
				elevatorBanks[ i ].spawnedElevator.manualAddDestination( floorIndex );
				return;
			}
		}
	}


	private void addNumberToPerson( Person person, int number )
	{
		// Builds a black TextMesh number parented to the person, at the spawn offset of its detail
		// observer, on the Foreground sorting layer with order 1000 so it draws above other
		// sprites on that layer.
		GameObject NumberLabel = new GameObject();
		LevelOfDetailObserver observer = person.GetComponentInChildren<LevelOfDetailObserver>();

		NumberLabel.transform.parent = person.transform;
		NumberLabel.transform.localPosition = observer.textSpawnPosition;
		NumberLabel.transform.localScale = Vector3.one * 0.11f;;
		NumberLabel.transform.SetParent( person.transform );
		TextMesh textMesh = NumberLabel.AddComponent<TextMesh>();
		textMesh.text = number.ToString();
		textMesh.color = Color.black;
		textMesh.anchor = TextAnchor.MiddleCenter;

		MeshRenderer mr = NumberLabel.GetComponent< MeshRenderer>();
		mr.sortingLayerName = "Foreground";
		mr.sortingOrder = 1000;
	}

	public float minXLeftmostBank()
	{
		// Fixed x limits of the bank area, one pair for each view.
		if ( BuildingGenerator.sharedInstance.isCloseup )
		{
			return -0.8f; // corners are cut way off on the right, lol
		}
		else
		{
			return -0.55f;
		}
	}

	public float maxXRightmostBank()
	{
		// this is toooo offset if left/left/left/right
		if ( BuildingGenerator.sharedInstance.isCloseup )
		{
			return 0.9f;
		}
		else
		{
			return 2.25f;
		}
	}

	public bool xPosOverlapsBanks( float personX )
	{
		// Adds a 0.5 margin on each side; outside the closeup view this is -1.05 < x < 2.75.
		return personX > minXLeftmostBank() - 0.5f && personX < maxXRightmostBank() + 0.5f;
	}

	public float randomXPosAwayFromShaftsWithinCamera( SingleFloor singleFloor )
	{
		float min, max;
		// Closeup uses 95% of the camera's visible x range; the other view uses the floor's bounds
		// with 0.75 of a room width cut from each side.
		if ( BuildingGenerator.sharedInstance.isCloseup )
		{
			min = Camera.main.ViewportToWorldPoint( Vector2.zero ).x * 0.95f;
			max = Camera.main.ViewportToWorldPoint( Vector2.one ).x * 0.95f;

		}
		else
		{

			// distance is roughly half a room...

			float inset = singleFloor.floorCreator.roomWidth * 0.75f;
			min = singleFloor.floorBounds.min.x + inset;
			max = singleFloor.floorBounds.max.x - inset;
		}


		float result;
		// Picks the left or right side with equal chance, and then a point in the range between
		// the edge and the margin around the banks on that side.
		if ( UnityEngine.Random.value > 0.5f )
		{
			result = UnityEngine.Random.Range ( min, minXLeftmostBank() - 0.5f  );
		}
		else
		{
			result = UnityEngine.Random.Range ( maxXRightmostBank() + 0.5f, max );
		}
		return result;
	}

	public void resetElevators()
	{
		// Resets every registered bank in list order.
		for ( int i = 0; i < elevatorBanks.Count; i++ )
		{
			elevatorBanks[ i ].reset();
		}
	}

	public void OnDestroy()
	{
		_instance = null;
	}
}
