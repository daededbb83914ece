/*
 * When this tray item is released over a floor, places a single-elevator bank at the item's x, the
 * floor's bottom edge and the ground level's depth, then announces it through a static event. The
 * item shrinks and is destroyed whether or not a floor was found.
 */
using UnityEngine;

public class SpawnElevatorAndBank : SpawnedTrayItem
{
    public ElevatorBank elevatorBankPrefab;
    public int maxElevators = 5;
    public delegate void ElevatorBankSpawnedEvent(ElevatorBank elevatorBank, SingleFloor singleFloor);

    public static event ElevatorBankSpawnedEvent ElevatorBankSpawned;

    protected override void Start()
    {
        base.Start();
    }

    public override void ActionOnRelease()
    {
        SingleFloor floorFound = BuildingGenerator.sharedInstance.floorAtWorldPosition
            (transform.position, 0.005f);

        if (floorFound != null)
        {
            Vector3 newPosition = new Vector3(transform.position.x,
                floorFound.floorBoundsWorld.min.y,
                BuildingGenerator.sharedInstance.GroundLevel.z);

            ElevatorBank elevatorBank = Instantiate(
                elevatorBankPrefab, newPosition, 
                Quaternion.identity) as 
                ElevatorBank;
            
            elevatorBank.initializeWithElevatorCount(1);

            if (ElevatorBankSpawned != null)
            {
                ElevatorBankSpawned(elevatorBank, floorFound);
            }
        }

        // Runs in both cases, so a drop away from any floor just discards the item.
        ShrinkThenDestroy();
    }
}
