/*
 * Works out lazily which floors and rooms the main camera can see. Each floor number is examined
 * at most once, either when BuildingGenerator announces a new floor or when isFloorVisible asks
 * about it. Each visible floor widens a min/max range of floor numbers. Its rooms near the
 * horizontal view edges are also listed apart from the rooms well inside the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorVisibility : MonoBehaviour
{
	public BuildingGenerator buildingGenerator;
	public Camera mainCamera;
	
	/// <summary>
	/// -1 means no floor has been found visible yet.
	/// </summary>
	private int _minVisibleFloor = -1;
	private int _maxVisibleFloor = -1;
	private List<SingleFloor> _visibleFloors = new List<SingleFloor>();
	private List<SingleRoom> _visibleRooms = new List<SingleRoom>();
	private List<SingleRoom> _screenEdgeRooms = new List<SingleRoom>();
	private List<int> _examinedFloors = new List<int>();


	void Awake() {
		BuildingGenerator.BuildingGeneratorFloorAdded += BuildingGenerator_BuildingGeneratorFloorAdded;
		TBLog.Rob ("+++");
	}

	void OnDestroy() {
		BuildingGenerator.BuildingGeneratorFloorAdded -= BuildingGenerator_BuildingGeneratorFloorAdded;
		TBLog.Rob ("---");
	}
	
	protected virtual void BuildingGenerator_BuildingGeneratorFloorAdded(BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
		if(!_examinedFloors.Contains(singleFloor.floorNumber))
			DetermineFloorAndRoomVisibility(singleFloor.floorNumber);
	}
	
	
	public List<SingleRoom> GetVisibleRooms()
	{
		return _visibleRooms;
	}

	public List<SingleRoom> GetScreenEdgeRooms()
	{
		return _screenEdgeRooms;
	}

	private void DetermineFloorAndRoomVisibility(int floorNumber)
	{
		// Recorded before the test, so a floor that falls outside the view is not examined again.
		_examinedFloors.Add(floorNumber);
		Vector3 floorPositionInViewPort;
		Vector3 roomPositionInViewPort;
		// singleFloors is read at floorNumber - 1, so floor 1 reads element 0.
		SingleFloor singleFloor = buildingGenerator.singleFloors[floorNumber-1];
		floorPositionInViewPort = mainCamera.WorldToViewportPoint(singleFloor.transform.position);
		// Viewport y runs from 0 to 1 across the screen, and the small margin still counts a floor
		// lying just past the top or bottom edge.
		if (floorPositionInViewPort.y > -0.01 && floorPositionInViewPort.y < 1.01f)
		{
			_visibleFloors.Add(singleFloor);
			if(_minVisibleFloor == -1 || singleFloor.floorNumber < _minVisibleFloor)
				_minVisibleFloor = singleFloor.floorNumber;
			if(_maxVisibleFloor == -1 || singleFloor.floorNumber > _maxVisibleFloor)
				_maxVisibleFloor = singleFloor.floorNumber;
			singleFloor.floorCreator.ElectricNoSwitchBoard.SetActive(false);
			List<SingleRoom> spawnedRooms = singleFloor.floorCreator.spawnedRooms;
			for(int i=0;i<spawnedRooms.Count;i++)
			{
				roomPositionInViewPort = mainCamera.WorldToViewportPoint(spawnedRooms[i].transform.position);
				// Rooms up to 0.2 viewport widths past either side still count as visible. For
				// example, x = 1.1 is kept and, being above 1, is also listed as an edge room.
				if ( roomPositionInViewPort.x >= -0.2f && roomPositionInViewPort.x  <= 1.2f)
				{
					_visibleRooms.Add(spawnedRooms[i]);
					if (roomPositionInViewPort.x < 0 || roomPositionInViewPort.x > 1) //this makes sure that room plus small overspill is visible it not it's added to rooms that need fade
						_screenEdgeRooms.Add(spawnedRooms[i]);
				}
			}

		}

	}	
	
	public bool isFloorVisible (int floorNumber)
	{
		if (!_examinedFloors.Contains(floorNumber))
			DetermineFloorAndRoomVisibility(floorNumber);

		// Answers by range, so a floor between the lowest and highest visible ones reports true
		// even if it was not itself examined. While both bounds are still -1, no positive floor
		// number passes.
		bool returnval = (floorNumber >= _minVisibleFloor && floorNumber <= _maxVisibleFloor);
		return returnval;
	}
}
