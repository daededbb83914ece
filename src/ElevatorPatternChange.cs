/*
 * Limits which floors a bank's cars may be sent to, using one of five patterns: bottom half, top
 * half, residential, office, or both types. Applying a pattern clears the old markers, rebuilds
 * the list of allowed absolute floor indices, hands that list to the bank as selectableFloors, and
 * places a colored marker on each allowed floor. Patterns are applied through usePatternWithIndex
 * or reapplied when floor types change, and the bank's first floor is included in every pattern.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElevatorPatternChange : MonoBehaviour 
{
	private PatternType _patternType;
	public ElevatorBank elevatorBank;

	public GameObject availableFloorIndicatorRed;
	public GameObject availableFloorIndicatorGreen;
	public GameObject availableFloorIndicatorBlue;
	public GameObject availableFloorIndicatorYellow;
	public GameObject availableFloorIndicatorBlack;

	/// <summary>
	/// Keeps the same number as _patternType; the setter maps each enum value to it, and
	/// pickNextPattern maps it back.
	/// </summary>
	private int _incrementor;

	public PatternType patternType
	{
		get{ return _patternType; }
		set{ 
			_patternType = value; 

			switch ( _patternType )
			{
			case PatternType.BottomHalf:
				_incrementor = 0;
				break;
			case PatternType.TopHalf:
				_incrementor = 1;
				break;
			case PatternType.Residential:
				_incrementor = 2;
				break;
			case PatternType.Commercial:
				_incrementor = 3;
				break;
			case PatternType.AllFloors:
				_incrementor = 4;
				break;
			default:
				_incrementor = 4;
				break;
			}

		}
	}

	void OnEnable()
	{
		BuildingGenerator.BuildingGeneratorFloorTypesChanged += handleBuildingGeneratorFloorTypesChanged;
	}

	void OnDisable()
	{
		BuildingGenerator.BuildingGeneratorFloorTypesChanged -= handleBuildingGeneratorFloorTypesChanged;
	}

	void handleBuildingGeneratorFloorTypesChanged(BuildingGenerator buildingGenerator)
	{
		pickNextPattern( false );
	}

	public void usePatternWithIndex( int index )
	{
		_incrementor = index;
		pickNextPattern( false );
	}

	private void pickNextPattern( bool increment = true )
	{
		if ( increment )
		{
			// Stepping past 4 wraps back to 0.
			_incrementor ++;
			if ( _incrementor > 4 )
			{
				_incrementor = 0;
			}
		}

		switch ( _incrementor )
		{
		case 0:
			patternType = PatternType.BottomHalf;
			setBottomHalf();
			break;
		case 1:
			patternType = PatternType.TopHalf;
			setTopHalf();
			break;
		case 2:
			patternType = PatternType.Residential;
			setResidential();
			break;
		case 3:
			patternType = PatternType.Commercial;
			setCommercial();
			break;
		case 4:
			patternType = PatternType.AllFloors;
			setAllFloors();
			break;
		// Any index outside 0–4 given to usePatternWithIndex ends up as AllFloors, and the setter
		// then stores 4.
		default:
			patternType = PatternType.AllFloors;
			setAllFloors();
			break;
		}
	}

	private void setBottomHalf()
	{
		setAvailableFloorByHalves( true, availableFloorIndicatorRed );
	}

	private void setTopHalf()
	{
		setAvailableFloorByHalves( false, availableFloorIndicatorYellow );
	}

	private void setResidential()
	{
		List<BuildingEnums.FloorType> floorTypes = new List<BuildingEnums.FloorType>{ BuildingEnums.FloorType.Residential };

		setAvailableFloorByType( floorTypes, availableFloorIndicatorGreen );
	}


	private void setCommercial()
	{
		List<BuildingEnums.FloorType> floorTypes = new List<BuildingEnums.FloorType>{ BuildingEnums.FloorType.Office };

		setAvailableFloorByType( floorTypes, availableFloorIndicatorBlue );

	}

	private void setAllFloors()
	{
		List<BuildingEnums.FloorType> floorTypes = new List<BuildingEnums.FloorType>{ BuildingEnums.FloorType.Office, BuildingEnums.FloorType.Residential };

		setAvailableFloorByType( floorTypes, availableFloorIndicatorBlack );

	}

	private void deleteGameObjects( List <GameObject> deletableObjects )
	{
		for( int i = 0; i < deletableObjects.Count; i++ )
		{
			// Destroys every marker and then empties the list so it can be reused.
			Destroy( deletableObjects[ i ] );
		}

		deletableObjects.Clear();
	}

	// Sets Selectable floors and temporary image badges
	List <GameObject> _deletableObjects = new List<GameObject>();
	/// <summary>
	/// This same list object is handed to elevatorBank.selectableFloors, so clearing it at the
	/// start of a pattern also empties the bank's list until it is refilled.
	/// </summary>
	List <int> _selectedSingleFloors = new List<int>();

	private void setAvailableFloorByType( List <BuildingEnums.FloorType> floorTypes, GameObject originalPrefabColorized )
	{
		_selectedSingleFloors.Clear();

		deleteGameObjects( _deletableObjects );


		for ( int i = 0; i < elevatorBank.totalFloors.Count; i++ )
		{
			// Entry 0 is always allowed; other floors are allowed only if their type is in the
			// list.
			if ( i == 0 || floorTypes.IndexOf( elevatorBank.totalFloors[ i ].floorType ) != -1 )
			{
				spawnAvailableAsset( i, originalPrefabColorized );
			}
		}
		// cache so that user cannot call elevator to floors they are not restricted from
		elevatorBank.selectableFloors = _selectedSingleFloors;
	}

	private void setAvailableFloorByHalves( bool bottomHalf, GameObject originalPrefabColorized )
	{
		_selectedSingleFloors.Clear();

		deleteGameObjects( _deletableObjects );

		// With 5 floors, 5 / 2 is 2, so the bottom half covers entries 0–1 and the top half covers
		// 2–4; Utility floors are left out, and entry 0 is always added.
		int startIndex = bottomHalf ? 0 : elevatorBank.totalFloors.Count / 2;
		int endIndex = bottomHalf ? (elevatorBank.totalFloors.Count / 2) - 1 : elevatorBank.totalFloors.Count - 1;

		for ( int i = 0; i < elevatorBank.totalFloors.Count; i++ )
		{
			if ( i == 0 || ( i >= startIndex && i <= endIndex && elevatorBank.totalFloors[ i ].floorType != BuildingEnums.FloorType.Utility ) )
			{
				spawnAvailableAsset( i, originalPrefabColorized );
			}
		}
		elevatorBank.selectableFloors = _selectedSingleFloors;
	}

	private void spawnAvailableAsset ( int index, GameObject originalPrefabColorized )
	{
		// Stores the absolute floor index, which is what hasAccessToFloor compares against.
		_selectedSingleFloors.Add( elevatorBank.totalFloors[ index ].indexOfFloor );

		float y = elevatorBank.totalFloors[ index ].floorBoundsWorld.center.y;
		// The marker sits at this object's x and at the floor's vertical center, and is parented
		// here so it moves with this object.
		Vector2 pos = new Vector2( transform.position.x, y );

		GameObject img = Instantiate( originalPrefabColorized, pos, Quaternion.identity ) as GameObject;
		img.transform.parent = transform;
		_deletableObjects.Add( img );
	}

	/// <summary>
	/// The numeric values match the _incrementor cases in pickNextPattern.
	/// </summary>
	public enum PatternType
	{
		BottomHalf = 0,
		TopHalf = 1,
		Residential = 2,
		Commercial = 3,
		AllFloors = 4
	}

}
