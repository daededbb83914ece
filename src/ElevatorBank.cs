/*
 * Runs one elevator column over a contiguous run of floors. It spawns the cars, builds one shaft
 * object for every floor except the top one, and can add shaft lights and party lights, all
 * positioned from each floor's world bounds. ElevatorManager assigns totalFloors and then calls
 * resizeElevatorBank. Floor moves and a finished level load trigger the same resize through static
 * events. Opening and closing doors hide and show the shaft at that floor, and hasAccessToFloor
 * decides which destinations calls may use.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElevatorBank : MonoBehaviour 
{
	[Header( "Elevator Car" )]
	public Elevator elevatorPrefab;
	[Header( "Elevator Car" )]
	public GameObject elevatorShaftPrefab;
	[Header( "Elevator Shaft Lights" )]
	public GameObject elevatorShaftLightsPrefab;
	[Header( "Elevator Shaft Top instance" )]
	public GameObject elevatorTopOfShaft;
	[Header( "Party Lights" )]
	public GameObject partyLightsPrefab;
	[Header( "Touch Collider" )]
	public Collider2D areaCollider;
	[Header( "Shaft Lights Only used in Transport Closeup and Main View" )]
	public bool useShaftLights;

	/// <summary>
	/// Holds the car most recently created by addElevator; the party-light, reset and OnDestroy
	/// logic consult only this car.
	/// </summary>
	public Elevator spawnedElevator;
	[HideInInspector]
	public ElevatorManager elevatorManager;
	[HideInInspector]
	public List <Elevator> elevators = new List<Elevator>();

	private List <SingleFloor> _totalFloors = new List<SingleFloor>();
	/// <summary>
	/// Holds absolute floor indices (indexOfFloor values), not positions in totalFloors;
	/// ElevatorPatternChange assigns its own list object here, so later changes to that list show
	/// up here too.
	/// </summary>
	public List<int> _selectableFloors = new List<int>();
	private List<GameObject> _shafts = new List<GameObject>();
	/// <summary>
	/// Both light lists are created only in Awake when useShaftLights is set, so every access to
	/// them sits behind that flag.
	/// </summary>
	private List<GameObject> _shaftLights;
	private List<GameObject> _partyLights;

	/// <summary>
	/// Set by resizeElevatorBank to the bottom edge of the second-to-last floor, which is the top
	/// floor that gets a shaft.
	/// </summary>
	public float maxY;
	private bool _inTransportScene;

	public List <SingleFloor> totalFloors
	{
		get
		{ 
			return _totalFloors; 
		}
		// Assigning a list moves every car that already exists to the first floor's index; an
		// empty list skips that step, and cars added later are not touched.
		set
		{
			_totalFloors = value;
			for ( int i = 0; i < elevators.Count && _totalFloors.Count > 0; i++ )
			{
				// setup the first Floor to open...
				elevators[ i ].initializeCurrentFloor( _totalFloors[ 0 ].indexOfFloor );
			}
		}
	}

	public List<int> selectableFloors
	{
		get{ return _selectableFloors; }
		set
		{
			_selectableFloors = value;
		}
	}

	public void initializeWithElevatorCount( int count )
	{
		for ( int i = 0; i < count; i++ )
		{
			addElevator();
		}
	}

	/// <summary>
	/// Shared by every bank, so car numbers keep rising across banks; destroying any bank resets it
	/// to 0, so only the first car spawned after that counts as number 0 and gets party lights.
	/// </summary>
	private static int number = 0;

	// MonoBehavior Functions

	void Awake()
	{
		if ( useShaftLights )
		{
			_shaftLights = new List<GameObject>();
			_partyLights = new List<GameObject>();
		}

		// True only when the active scene's name matches exactly.
		_inTransportScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CloseUp Transport"; 
	}

	void OnEnable ()
	{
		// Static events keep references to their subscribers, so the handlers are added on enable
		// and removed on disable to pair them up.
		BuildingGenerator.BuildingGeneratorFloorsMoved += BuildingGenerator_BuildingGeneratorFloorsMoved;

		SkyscraperDeserializer.LevelDeserializerFinishedGlobal += SkyscraperDeserializer_LevelDeserializerFinishedGlobal;
	}

	void OnDisable ()
	{
		BuildingGenerator.BuildingGeneratorFloorsMoved -= BuildingGenerator_BuildingGeneratorFloorsMoved;

		SkyscraperDeserializer.LevelDeserializerFinishedGlobal -= SkyscraperDeserializer_LevelDeserializerFinishedGlobal;
	}

	void OnDestroy ()
	{
		number = 0;
		if ( spawnedElevator )
		{
			// Only the handlers on spawnedElevator are detached; handlers on earlier cars in
			// elevators are left as they are.
			spawnedElevator.ElevatorOpenedAtFloor -= Elevator_ElevatorOpenedAtFloor;
			spawnedElevator.ElevatorClosedAtFloor -= Elevator_ElevatorClosedAtFloor;
		}
	}

	void SkyscraperDeserializer_LevelDeserializerFinishedGlobal(SkyscraperDeserializer deserializer)
	{
		// Sorts in place by floorNumber before resizing, because resize treats index 0 as the
		// bottom and the last entry as the top.
		totalFloors.Sort( (a, b) => a.floorNumber.CompareTo( b.floorNumber ) );
		resizeElevatorBank();
	}

	// logical functions

	public bool hasAccessToFloor( int indexOfFloor )
	{
		
		// In the closeup view every floor counts as reachable, whatever the pattern restrictions
		// say.
		if ( BuildingGenerator.sharedInstance.isCloseup )
		{
			return true;
		}
		else
		{
			return selectableFloors.IndexOf( indexOfFloor ) >= 0;
		}
	}

	/// <summary>
	/// Returns a car only when the destination is reachable and some car has an empty
	/// destinationsList; it takes the first such car in spawn order, otherwise null.
	/// </summary>
	public Elevator elevatorMatchingCall( ElevatorCall call )
	{
		bool hasAccess = hasAccessToFloor ( call.destinationFloorIndex );
		if ( hasAccess )
		{
			for ( int i = 0; i < elevators.Count; i++ )
			{
				Elevator elevator = elevators[ i ];

				if (elevator.destinationsList.Count == 0)
					return elevator;
			}
		}
		return null;
	}

	private void addElevator()
	{
		// The car spawns at the bank's position and becomes its child, so it moves with the bank.
		spawnedElevator = Instantiate( elevatorPrefab, transform.position, Quaternion.identity ) as Elevator;
		spawnedElevator.transform.parent = transform;
		spawnedElevator.elevatorBank = this;
		spawnedElevator.elevatorNumber = number++;
		spawnedElevator.ElevatorOpenedAtFloor += Elevator_ElevatorOpenedAtFloor;
		spawnedElevator.ElevatorClosedAtFloor += Elevator_ElevatorClosedAtFloor;
		elevators.Add( spawnedElevator );
	}

	void Elevator_ElevatorClosedAtFloor( Elevator elevator, int floorIndex )
	{
		// Turns an absolute floor index into a shaft position; for example, if the first floor has
		// index 10, opening at floor 12 hides shaft 2.
		int index = floorIndex - _totalFloors[ 0 ].indexOfFloor;
		setShaftVisbleAtIndex( index, true );
	}

	void Elevator_ElevatorOpenedAtFloor( Elevator elevator, int floorIndex )
	{
		int index = floorIndex - _totalFloors[ 0 ].indexOfFloor;
		setShaftVisbleAtIndex( index, false );
	}

	void setShaftVisbleAtIndex( int index, bool visible )
	{
		_shafts[ index ].SetActive( visible );
	}

	// Building Generator Events

	void BuildingGenerator_BuildingGeneratorFloorsMoved( BuildingGenerator buildingGenerator )
	{
		resizeElevatorBank();
	}

	// Touch Events

	void TouchBehavior_TransformMoveEnded( TouchTransformBehavior behavior )
	{
		// Uses a 0.005 tolerance; if no floor is found at the bank's position, the bank is left
		// where it is.
		SingleFloor floor = BuildingGenerator.sharedInstance.floorAtWorldPosition( transform.position, 0.005f );
		if ( floor != null )
		{
			elevatorManager.elevatorBankMovedToFloor( this, floor );
		}
	}

	public SingleFloor topMostFloor()
	{
		// Assumes totalFloors is non-empty and sorted bottom to top.
		return totalFloors[ totalFloors.Count - 1 ];
	}

	public SingleFloor bottomMostFloor()
	{
		return totalFloors[ 0 ];
	}

	public void resizeElevatorBank()
	{
		// Nothing is built until at least one car exists, so initializeWithElevatorCount must run
		// before the first resize.
		if ( elevators.Count == 0)
			return;
		// called by ElevatorManager and next & previous floors

		int lastFloorIndex = totalFloors.Count - 1;



		// The height runs from the bottom of the first floor to the top of the second-to-last
		// floor, so at least two floors are needed; with 5 floors it uses entry 3, and entry 4
		// gets no shaft.
		float bankHeight = totalFloors[ lastFloorIndex - 1 ].floorBoundsWorld.max.y - totalFloors[ 0 ].floorBoundsWorld.min.y;
		areaCollider.transform.SetLocalScaleY( bankHeight );

		Rect topFloorBounds = totalFloors[ lastFloorIndex - 1 ].floorBoundsWorld;
		elevatorTopOfShaft.transform.SetPositionY( topFloorBounds.max.y );

		
		maxY = topFloorBounds.min.y;


		// These two values are negatives of each other, so at most one of the add and remove loops
		// does any work; with 5 floors and 2 shafts, missingCount is 2 and unusedShafts is -2.
		int missingCount = lastFloorIndex - _shafts.Count;
		int unusedShafts = _shafts.Count - lastFloorIndex; // this would be the case when a NEW elevator is added...

		// adding
		for ( int i = 0; i < missingCount; i++ )
		{
			GameObject shaft = Instantiate( elevatorShaftPrefab ) as GameObject;
			shaft.transform.SetParent( transform );
			shaft.transform.localPosition = Vector3.zero;
			_shafts.Add( shaft );

			if ( useShaftLights )
			{
				GameObject shaftLights = Instantiate( elevatorShaftLightsPrefab ) as GameObject;
				shaftLights.transform.SetParent( transform );
				shaftLights.transform.localPosition = Vector3.zero;
				_shaftLights.Add( shaftLights );
				shaftLights.SetActive( false );

				// Party lights are created only for the bank whose latest car has number 0.
				if ( spawnedElevator.elevatorNumber == 0 )
				{
					GameObject partyLights = Instantiate( partyLightsPrefab ) as GameObject;
					partyLights.transform.SetParent( transform );
					partyLights.transform.localPosition = Vector3.zero;
					partyLights.SetActive(  false );
					_partyLights.Add( partyLights );
				}
			}
		}


		// 0 and 1 floor shafts needs to be at top
		// this draws them over the top of higher floors...
		if ( _shafts.Count > 2 )
		{
			// Moves the first shaft to the middle of the list on every resize with more than 2
			// shafts; [A,B,C,D] becomes [B,A,C,D]. Positions are reassigned by index afterwards.
			GameObject firstShaft = _shafts[ 0 ];
			_shafts.RemoveAt( 0 );
			_shafts.Insert( _shafts.Count / 2, firstShaft );
		}


		// removing 
		for ( int i = 0; i < unusedShafts && _shafts.Count > 0; i++ )
		{
			// Shafts are removed from the end, and shaft lights at the same index go with them,
			// which keeps the two lists aligned.
			int lastIndex = _shafts.Count - 1;
			GameObject removedShaft = _shafts[ lastIndex ];
			_shafts.RemoveAt( lastIndex );
			if ( useShaftLights )
			{
				Destroy( _shaftLights[ lastIndex ] );
				_shaftLights.RemoveAt( lastIndex );
			}
			Destroy( removedShaft );
		}

		//..positions
		for ( int shaftCount = _shafts.Count, i = 0; i < shaftCount; i++ )
		{
			// Shaft i sits on the bottom edge of floor i; the party lights are also handed to that
			// floor's party object so the floor can use them.
			float floorY = totalFloors[ i ].floorBoundsWorld.min.y;
			_shafts[ i ].transform.SetPositionY( floorY );

			if ( useShaftLights )
			{
				_shaftLights[ i ].transform.SetPositionY( floorY );

				if ( spawnedElevator.elevatorNumber == 0 )
				{
					_partyLights[ i ].transform.SetPositionY( floorY );
					totalFloors[ i ].party.partyLights = _partyLights[ i ];
				}
			}
		}
	}
		

	/// Highlights the next floor the elevator will travel to
	/// App version simulate, close up version uses Actual lights
	public void toggleShaftLights( int destinationFloor, bool enabled )
	{
		if ( useShaftLights )
		{
			// Uses the same offset as the shaft handlers: the absolute destination index minus the
			// first floor's index.
			_shaftLights[ destinationFloor - _totalFloors[ 0 ].indexOfFloor ].SetActive( enabled );
		}
	}


	/// When retricting movement, we need to re-focus...
	public void reset()
	{
		// Shows every shaft again, turns all lights off, resets each floor's party state where
		// party lights exist, and then resets the bank's latest car.
		for ( int i = _shafts.Count, j = 0; j < i; j++ )
		{
			if ( useShaftLights )
			{
				_shaftLights[ j ].SetActive( false );
			}
			_shafts[ j ].SetActive( true );

			if ( useShaftLights && spawnedElevator.elevatorNumber == 0 )
			{
				_partyLights[ j ].SetActive( false );
				_totalFloors[ j ].party.reset();
			}
		}
		spawnedElevator.reset();
	}
}

/// <summary>
/// Pairs a caller with a destination floor index; the destination can be changed so the manager can
/// send a rider to a floor the bank allows.
/// </summary>
public class ElevatorCall
{

	private ElevatorCallDelegate _caller;
	private int _destinationFloor;

	public ElevatorCall( ElevatorCallDelegate caller = null, int destinationFloor = 0 )
	{
		_caller = caller;
		_destinationFloor = destinationFloor;
	}

	public ElevatorCallDelegate caller
	{
		get{ return _caller; }
	}

	public int destinationFloorIndex
	{
		get{ return _destinationFloor; }
		set{ _destinationFloor = value; }
	}
}
