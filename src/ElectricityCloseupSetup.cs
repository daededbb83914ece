/*
 * Sets up the electricity close-up at Start. It adds the default floors, destroys two objects on
 * each floor, then goes through the visible rooms. Each visible room has a random chance of lights
 * off and has its on-screen appliance placeholders replaced by spawned appliances, which are
 * registered with the meter and the people manager. Screen-edge rooms then have their lighting
 * switched off. sharedInstance finds the scene instance lazily and is cleared on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class ElectricityCloseupSetup : MonoBehaviour
{

  private static ElectricityCloseupSetup _sharedInstance;
  public static ElectricityCloseupSetup sharedInstance
  {
    get
    {
      if (_sharedInstance == null)
        _sharedInstance = FindObjectOfType<ElectricityCloseupSetup>();

      return _sharedInstance;
    }
  }

  public EnergyMeter meter;
  public Camera mainCamera;
  public FloorVisibility floorVisibility;
  public Material[] lightIntensities;

  public ElectricityCloseUpPeopleManager electricityCloseUpPeopleManager;

  void Start()
  {
    BuildingGenerator.sharedInstance.addDefaultFloors();

    // Floor indices run from 0 to TopFloorNumber - 1.
    for (int i = 0; i < BuildingGenerator.sharedInstance.TopFloorNumber; i++)
    {
      SingleFloor floor = BuildingGenerator.sharedInstance.getFloor(i);
      Destroy(floor.floorCreator.ElectricNoSwitchBoard);
      Destroy(floor.floorCreator.ElectricHideInCloseUp);
    }

    List<SingleRoom> rooms = floorVisibility.GetVisibleRooms();
    int count = rooms.Count;
    for (int i = 0; i < count; i++)
    {
      // About half of the visible rooms start with lights off.
      if (UnityEngine.Random.value > 0.5f)
      {
        rooms[i].UpdateLightingOnOff(false, false);
      }

      InitAppliancesForRoom(rooms[i]);
    }

    // This runs after the random pass, so it wins for any room that is in both lists.
    List<SingleRoom> roomsOnEdge = floorVisibility.GetScreenEdgeRooms();

    count = roomsOnEdge.Count;
    for (int i = 0; i < count; i++)
    {
      roomsOnEdge[i].UpdateLightingOnOff(false, false);
    }
  }

  void InitAppliancesForRoom(SingleRoom room)
  {
    ElectricalAppliance newApp;

    Vector3 viewportPos;

    bool startsOn = false;
    bool anyAppStartsOn = false;

    List<ElectricalApplianceSpawner> appsToShowInScene = new List<ElectricalApplianceSpawner>();

    // Null entries are logged and skipped. Placeholders that are inactive or fail both visibility
    // tests are hidden and never spawned.
    for (int i = 0; i < room.appliances.Length; i++)
    {
      if (room.appliances[i] == null)
      {
        Debug.LogError("null appliance in room name:" + room.name + "  --indexOnFloor:" + room.indexOnFloor + "  --floorNumber:" + room.floorNumber, room);
      }
      else
      {
        viewportPos = mainCamera.WorldToViewportPoint(room.appliances[i].transform.position);

        if (room.appliances[i].gameObject.activeSelf && (IsApplianceFullyVisible(viewportPos) || IsVeryWideApplianceInDoubleRoom(room, room.appliances[i])))
        {
          appsToShowInScene.Add(room.appliances[i]);
        }
        else
        {
          room.appliances[i].gameObject.SetActive(false);
        }
      }
    }

    int count = appsToShowInScene.Count;
    for (int i = 0; i < count; i++)
    {
      newApp = appsToShowInScene[i].Spawn();
      // Stores floorNumber - 1, so floor 3 becomes index 2.
      newApp.floorIndex = room.floorNumber - 1;
      meter.RegisterAppliance(newApp);
      electricityCloseUpPeopleManager.RegisterAppliance(newApp);

      // Each appliance has a 50% chance of starting on. If none has started on by the last one,
      // the last is forced on. For example, with three appliances rolling off, off, off, the third
      // starts on.
      startsOn = UnityEngine.Random.value > 0.5f;
      anyAppStartsOn |= startsOn;

      if (i == count - 1 && !anyAppStartsOn)
      {
        startsOn = true;
      }

      room.InitAppliance(newApp, startsOn);
    }

    room.UpdateLightIntensityInElectricityCloseUp();
  }

  /// <summary>
  /// True only when the point lies strictly inside a 5% margin on every side; x = 0.96, for
  /// example, fails.
  /// </summary>
  bool IsApplianceFullyVisible(Vector3 viewportPos)
  {
    return viewportPos.x > 0.05f && viewportPos.x < 0.95f && viewportPos.y > 0.05f && viewportPos.y < 0.95f;
  }


  /// <summary>
  /// Lets a partly off-screen placeholder through when the room is wider than 1 and its renderer's
  /// half-extent is above 0.4, which means it is more than 0.8 wide in all.
  /// </summary>
  bool IsVeryWideApplianceInDoubleRoom(SingleRoom room, ElectricalApplianceSpawner appliance)
  {
    return room.roomWidth > 1f && appliance.gameObject.GetComponent<MeshRenderer>().bounds.extents.x > 0.4f;
  }

  void OnDestroy()
  {
    _sharedInstance = null;
  }
}
