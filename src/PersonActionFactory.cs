/*
 * Static builders for person actions and action sequences: random target X positions, floor
 * changes by stairs or elevator, leaving the building, and post-party routines chosen at random.
 * Targets come from floor bounds, room positions or ElevatorManager. Lists are in the order the
 * actions are meant to run.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonActionFactory : MonoBehaviour
{
    #region Constants

    public const float personFloorBoundsPadding = 0.3f;

    #endregion

    #region Public methods

    public static AbstractPersonAction randomMovePersonOnFloor(Person person)
    {
        // The first floor's bounds are used for any person, whatever floor they are on.
        SingleFloor sfloor = BuildingGenerator.sharedInstance.firstFloor();
        
        // Keep the person near the middle of the floor
        float safeZone = sfloor.floorCreator.roomWidth*0.75f;
        // Example: bounds from -10 to 10 with a room width of 4 give a safe zone of 3, so X is
        // drawn from -7 to 7.
        float randomPersonPosX = Random.Range(sfloor.floorBounds.min.x + safeZone, sfloor.floorBounds.max.x - safeZone);

        return new MoveToPersonAction(person, randomPersonPosX);
    }

    /// <summary>
    /// Moves the person near a random room on a floor
    /// </summary>
    /// <param name="person">The person needing to be moved</param>
    /// <returns></returns>
    public static AbstractPersonAction randomMovePersonToARoomOnFloor(Person person)
    {
        SingleFloor sfloor = BuildingGenerator.sharedInstance.getFloor(person.FloorIndex);
        List<SingleRoom> rooms = sfloor.floorCreator.spawnedRooms;

        Vector2 roomPos = Vector2.zero;
        
        // Keep the person near the middle of the floor
        float safeZone = sfloor.floorCreator.roomWidth*0.35f;
        if (rooms != null && rooms.Count > 0)
        {
            // The int Range excludes its maximum, so indexes 1 through Count-2 are possible and
            // the first and last rooms are never chosen; with exactly two rooms, index 1 is used.
            SingleRoom room = rooms[Random.Range(1, rooms.Count-1)];
            roomPos = room.transform.localPosition;
        }
        else
            safeZone *= 6.0f;

        // Example: a room at x 8 with a room width of 4 gives a safe zone of 1.4, so the target
        // lies between 6.6 and 9.4.
        float randomizeMiddlePoint = Random.Range(-safeZone, safeZone);
        float randomPersonPosX = roomPos.x + randomizeMiddlePoint;
        return new MoveToPersonAction(person, randomPersonPosX);
    }

    /// <summary>
    /// Moves the person facing the direction they are if they see a room
    /// </summary>
    /// <param name="person">The person needing to be moved</param>
    /// <returns></returns>
    public static AbstractPersonAction randomMovePersonFacingToARoomOnFloor(Person person)
    {
        SingleFloor sfloor = BuildingGenerator.sharedInstance.getFloor(person.FloorIndex);
        List<SingleRoom> rooms = sfloor.floorCreator.spawnedRooms;
        List<SingleRoom> roomsOnSight = new List<SingleRoom>();

        float personPosX = person.transform.localPosition.x;

        // The edge rooms are skipped here too. A room counts as in sight when its local X lies
        // ahead of the person in the facing direction.
        for (int i = 1; i < rooms.Count - 1; i++)
        {
            Vector3 roomPos = rooms[i].transform.localPosition;

            if (person.facingRight)
            {
                if (roomPos.x > personPosX)
                    roomsOnSight.Add(rooms[i]);
            }
            else
            {
                if (roomPos.x < personPosX)
                    roomsOnSight.Add(rooms[i]);
            }
        }

        if (roomsOnSight.Count > 0)
        {
            // One visible room is picked uniformly and the target is spread by 0.35 room width, as
            // in randomMovePersonToARoomOnFloor.
            SingleRoom randomRoom = roomsOnSight[Random.Range(0, roomsOnSight.Count)];

            Vector3 roomPos = randomRoom.transform.localPosition;
            float safeZone = sfloor.floorCreator.roomWidth*0.35f;
            float randomizeMiddlePoint = Random.Range(-safeZone, safeZone);

            return new MoveToPersonAction(person, roomPos.x + randomizeMiddlePoint);
        }

        // With no room ahead, any inner room on the floor is used instead.
        return randomMovePersonToARoomOnFloor(person);
    }

    /// <summary>
    /// Moves the person near a random room on a floor but away of the elevator banks
    /// </summary>
    /// <param name="person">The person needing to be moved</param>
    /// <returns></returns>
    public static AbstractPersonAction randomMovePersonOnFloorAwayFromElevatorBanks(Person person)
    {
        SingleFloor sfloor = BuildingGenerator.sharedInstance.firstFloor();

        // The X comes from ElevatorManager, measured against the first floor.
        float randPersonPosX = ElevatorManager.sharedInstance.randomXPosAwayFromShaftsWithinCamera(sfloor);
        return new MoveToPersonAction(person, randPersonPosX);
    }

    /// <summary>
    /// This will return a list of actions needed to move a person between floors
    /// </summary>
    /// <param name="person">The person needing to be moved</param>
    /// <param name="up">True to move up a floor, false to move down a floor</param>
    /// <returns>List of actions needed to make the move</returns>
    public static List<AbstractPersonAction> movePersonUpOrDownAFloor(Person person, bool up = true)
    {
        int savedFloorIndex = person.FloorIndex;
        int floorToGo = person.FloorIndex;

        int direction = 1;
        if (!up)
            direction = -1;

        // Steps one floor at a time in the requested direction and reverses at the bottom and top
        // floors, until the result differs from the start and is not a utility floor. Example:
        // with 5 floors, a person on floor 4 going up hits the top, turns to -1 and gets floor 3.
        do
        {
            if (floorToGo <= 0)
            {
                direction = 1;
            }
            else if (floorToGo >= BuildingGenerator.sharedInstance.floorCount - 1)
            {
                direction = -1;
            }

            floorToGo += direction;
        } while (savedFloorIndex == floorToGo ||
                 BuildingGenerator.sharedInstance.getFloor(floorToGo).floorType == BuildingEnums.FloorType.Utility);

        // The room move is built while the list is built, so its target X comes from the rooms of
        // the floor the person is on now.
        List<AbstractPersonAction> actions = new List<AbstractPersonAction>()
        {
            new WalkToAnotherFloorPersonAction(person, floorToGo),
            randomMovePersonToARoomOnFloor(person)
        };

        return actions;
    }

    public static List<AbstractPersonAction> callElevatorAndGoToRandomFloor(Person person)
    {
        // No floor is passed, so the elevator action picks a random other floor itself.
        List<AbstractPersonAction> actions = new List<AbstractPersonAction>()
        {
            new CallAndRideElevatorPersonAction(person)
        };

        return actions;
    }

    public static List<AbstractPersonAction> useElevatorToGroundFloorAndLeaveBuilding(Person person)
    {
        List<AbstractPersonAction> actions = new List<AbstractPersonAction>();

        // People already on the ground floor skip the ride and go straight to leaving.
        if (person.FloorIndex != 0)
        {
            actions.Add(new CallAndRideElevatorPersonAction(person, 0));
        }
        actions.Add(leaveBuildingAndDieOffscreen(person));
        
        return actions;
    }

    /// <summary>
    /// This action will have the person move off screen and die
    /// </summary>
    /// <param name="person">The person to move</param>
    /// <param name="useClosestOffScreenPosition"></param>
    /// <returns>The action to move the person</returns>
    public static AbstractPersonAction leaveBuildingAndDieOffscreen(Person person, bool useClosestOffScreenPosition = false)
    {
        // By default the exit is to the right, at ten times the first floor's max X. The closest
        // option picks the side from the sign of the person's world X, with 0 counting as left.
        float offscreenLeavePosX = 0;
        if (!useClosestOffScreenPosition)
        {
            offscreenLeavePosX = BuildingGenerator.sharedInstance.firstFloor().floorBounds.max.x * 10f;
        }
        else
        {
            float personPosX = person.transform.position.x;
            if (personPosX > 0)
            {
                offscreenLeavePosX = BuildingGenerator.sharedInstance.firstFloor().floorBounds.max.x * 10f;
            }
            else
            {
                offscreenLeavePosX = BuildingGenerator.sharedInstance.firstFloor().floorBounds.min.x * 10f;
            }
        }

        return new MoveOffscreenAndDiePersonAction(person, offscreenLeavePosX);
    }

    public static List<AbstractPersonAction>  afterArrivingToPartyActions(Person person)
    {
        float randomValue = UnityEngine.Random.value;
        // Above 0.5 (half the time) the person leaves; between 0.25 and 0.5 they walk and then
        // idle; otherwise they only idle. Leaving stays on the floor in close-up mode and takes
        // the stairs down otherwise.
        if (randomValue > 0.5f)
        {
            // go off screen
            if (BuildingGenerator.sharedInstance.isCloseup)
            {
                return PersonActionFactory.partyThenDieInSameFloorOffscreen(person);
            }
            else
            {
                return PersonActionFactory.partyThenUseStairsToLeaveBuildingAndDie(person);
            }
        }
        else if (randomValue > 0.25f)
        {
            // stay in floor, walk a little
            return PersonActionFactory.partyThenWalk(person);
        }
        else
        {
            // stay in floor, idle in place
            return PersonActionFactory.partyThenIdle(person);
        }
    }

    public static List<AbstractPersonAction> partyThenDieInSameFloorOffscreen(Person person)
    {
        float offscreenLeavePosX;
        // Targets the first floor's bound itself rather than ten times it, with an even chance of
        // either side. The person is removed on arrival or on leaving the viewport, whichever
        // comes first.
        if (UnityEngine.Random.value > 0.5f)
        {
            offscreenLeavePosX = BuildingGenerator.sharedInstance.firstFloor().floorBounds.max.x;
        }
        else
        {
            offscreenLeavePosX = BuildingGenerator.sharedInstance.firstFloor().floorBounds.min.x;
        }

        return new List<AbstractPersonAction>()
                {
                    new AttendPartyPersonAction(person),
                    new MoveOffscreenAndDiePersonAction(person, offscreenLeavePosX)
                };
    }

    public static List<AbstractPersonAction> partyThenUseStairsToLeaveBuildingAndDie(Person person)
    {
        // Party, then stairs to floor 0, then the default exit to the right.
        return new List<AbstractPersonAction>()
                {
                    new AttendPartyPersonAction(person),
                    new WalkToAnotherFloorPersonAction(person, 0),
                    PersonActionFactory.leaveBuildingAndDieOffscreen(person)
                };
    }

    public static List<AbstractPersonAction> partyThenWalk(Person person)
    {
        // The walk target comes from ElevatorManager, and the idle that follows lasts 5 to 10
        // seconds.
        return new List<AbstractPersonAction>()
                {
                    new AttendPartyPersonAction(person),
                    PersonActionFactory.randomMovePersonOnFloorAwayFromElevatorBanks(person),
                    new IdlePersonAction(person, UnityEngine.Random.Range(5.0f, 10.0f))
                };
    }

    public static List<AbstractPersonAction> partyThenIdle(Person person)
    {
        // The idle after the party lasts 5 to 10 seconds.
        return new List<AbstractPersonAction>()
                {
                    new AttendPartyPersonAction(person),
                    new IdlePersonAction(person, UnityEngine.Random.Range(5.0f, 10.0f))
                };
    }

    public static AbstractPersonAction randomMovePersonOnFloorWithDirection(Person person, bool toRight)
    {
        SingleFloor sfloor = BuildingGenerator.sharedInstance.firstFloor();

        // Keep the person near the middle of the floor
        const float maxWalkDistanceFromPos = 3.0f;
        // Example: bounds from -10 to 10 and a room width of 4 allow targets from -7 to 7. A
        // person at x 6 walking right by 2.5 would reach 8.5 and is clamped to 7.
        float safeZone = sfloor.floorCreator.roomWidth * 0.75f;
        float rightBound = sfloor.floorBounds.max.x - safeZone;
        float leftBound = sfloor.floorBounds.min.x + safeZone;
        float sign = toRight ? 1 : -1;
        float randWalkDist = Random.Range(1f, maxWalkDistanceFromPos) * sign;
        float randomPersonPosX = person.transform.position.x + randWalkDist;
        // The right clamp runs first and the left one last, so if the floor is narrower than 1.5
        // room widths and the bounds cross, the left bound wins.
        randomPersonPosX = randomPersonPosX > rightBound ? rightBound : randomPersonPosX;
        randomPersonPosX = randomPersonPosX < leftBound ? leftBound : randomPersonPosX;

        return new MoveToPersonAction(person, randomPersonPosX);
    }
    #endregion
}
