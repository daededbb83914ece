/*
 * Switches lighting off in the building's starting rooms once the building generator reports its
 * initial floors. On each event it asks the shared generator instance (not the event argument) for
 * floors with arguments 0 and 9. It then calls UpdateLightingOnOff(false, false) on every non-null
 * room of every non-null floor.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloseUpStructureSetUp : MonoBehaviour
{
  public void OnEnable()
  {
    BuildingGenerator.BuildingGeneratorInitialFloorsCreated += BuildingGenerator_BuildingGeneratorInitialFloorsCreated;
  }

  public void OnDisable()
  {
    BuildingGenerator.BuildingGeneratorInitialFloorsCreated -= BuildingGenerator_BuildingGeneratorInitialFloorsCreated;
  }

  private void BuildingGenerator_BuildingGeneratorInitialFloorsCreated(BuildingGenerator buildingGenerator)
  {
    // Reads from BuildingGenerator.sharedInstance, so the buildingGenerator parameter is not
    // consulted.
    List<SingleFloor> startFloors = BuildingGenerator.sharedInstance.getFloors(0, 9);
    
    for (int i = 0; i < startFloors.Count; i++)
    {
      SingleFloor floor = startFloors[i];
      if (floor != null)
      {
        List<SingleRoom> floorRooms = floor.floorCreator.spawnedRooms;
        for (int j = 0; j < floorRooms.Count; j++)
        {
          SingleRoom room = floorRooms[j];

          if (room != null)
          {
            room.UpdateLightingOnOff(false, false);
          }
        }
      }
    }
  }
}
