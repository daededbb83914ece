/*
 * Builds and maintains one building floor: it spawns the staircases, dividing walls and rooms for
 * the floor's type, switches the floor's plumbing and wiring between utility and ordinary layouts,
 * and plays the water and electricity flow effects that travel between this floor and its
 * section's utility floor. createFloor and updateWhenBuildingChanged decide the floor type through
 * CheckIfThisIsUtilityFloor, while generateRoomsOfType rebuilds the rooms and spawns the stairs
 * and walls on its first run. Pipe and wire fill levels reach the shaders through per-floor
 * MaterialPropertyBlocks, and each fill change is forwarded to the horizontal flow except on
 * utility floors. Particle effects are DOTween moves that destroy their objects when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class FloorCreation : MonoBehaviour
{
    [System.Serializable]
    public class StoreFrontGroup
    {
        public GameObject[] prefabs;

        public StoreFrontGroup(GameObject[] _prefabs)
        {
            this.prefabs = _prefabs;
        }
    }

    /// <summary>
    /// Shader level written whenever a pipe or wire is reset or re-set-up;
    /// setElectricityFilledDirectly writes the opposite sign, -10000, instead.
    /// </summary>
    const float DownflowPipesStartLevelY = 10000f;

    /// <summary>
    /// Local Y that horizontal sparks are moved to after spawning, relative to this floor.
    /// </summary>
    const float electricParticleLocalOffsetY = 0.6f;
    const float waterParticleLocalOffsetY = -0.2f;

    /// <summary>
    /// Number of room slots between the two staircases; the wall loop spawns one more wall than
    /// this.
    /// </summary>
    public const int numberOfRoomsPerFloor = 6;

    /// <summary>
    /// Distance the rightward horizontal particle travels; divided by the particle speed it gives
    /// the tween time, e.g. 4 / 4 = 1 s for sparks and 4 / 2 = 2 s for water.
    /// </summary>
    const float movementRight = 4f;
    const float movementLeftElectric = 1.2f;
    const float movementLeftWater = 0.4f;

    const float electricSpeed = 4f;
    const float waterSpeed = 2f;

    public GameObject roomsParentTo;
    public static BuildingEnums.FloorType anticipateFloorType = BuildingEnums.FloorType.Residential;
    /// <summary>
    /// Lazily caches the SingleFloor on this GameObject; several methods read _singleFloor directly
    /// and depend on this getter having run first.
    /// </summary>
    public SingleFloor singleFloor
    {
        get
        {
            if (_singleFloor == null)
            {
                _singleFloor = GetComponent<SingleFloor>();
            }
            return _singleFloor;
        }
    }
    SingleFloor _singleFloor;

    [HideInInspector]
    public List<SingleRoom> spawnedRooms = new List<SingleRoom>();

    [Header("Room Prefabs")]
    public GameObject halfRoomPrefab;
    public GameObject[] officeRoomPrefabs;
    public GameObject[] officeDoubleRoomPrefabs;
    public GameObject[] residentialRoomPrefabs;
    public GameObject[] residentialDoubleRoomPrefabs;
    public GameObject[] officeBathroomPrefabs;
    public GameObject[] residentialBathroomPrefabs;

    [Header("One long utility floor prefab")]
    public GameObject utilityRoomPrefab;

    [Header("Special floor prefab structure close up")]
    public GameObject structureCloseUpPrefab;

    [Header("StoreFront")]
    public StoreFrontGroup[] storeFrontGroups;

    public GameObject wallPrefab;

    [Header("width of wall between rooms")]
    public float wallWidth = 0.05f;
    /// <summary>
    /// Width of one regular room, read once in Awake from the first office room prefab.
    /// </summary>
    public float roomWidth
    {
        get
        {
            return this._roomWidth;
        }
    }

    /// <summary>
    /// Last Office/Residential/other non-utility type requested, kept so a later floor can inherit
    /// it when a utility floor is converted back.
    /// </summary>
    public BuildingEnums.FloorType previousNonUtilityFloorType
    {
        get
        {
            return this._previousNonUtilityFloorType;
        }
    }

    public bool isWaterBroken { get; set; }

    /// <summary>
    /// Separate blocks for the pipe and the wire, so each renderer keeps its own _SectionFlowWorldY
    /// and _FillBottomUp values without sharing or instancing materials.
    /// </summary>
    MaterialPropertyBlock downPipePropertyBlock;
    MaterialPropertyBlock downWirePropertyBlock;

    //spawned in floor
    GameObject _leftStaircase;
    GameObject _rightStaircase;

    float _roomWidth;

    internal BuildingEnums.FloorType _previousNonUtilityFloorType = BuildingEnums.FloorType.Undefined;

    /// <summary>
    /// Walls between room slots, filled once by spawnStairsAndWalls; index i sits on the left of
    /// slot i, so a double room at slot k hides wall k + 1.
    /// </summary>
    List<GameObject> _roomWalls = new List<GameObject>();

    #region Water
    [Space(5)]
    [Header("Water")]
    public GameObject PlumbingWithPump;
    public GameObject PlumbingNoPump;
    public MeshRenderer DownflowPipe;
    public MeshRenderer upflowPipe;
    public UtilityHorizontalFlow horizontalWaterFlow;
    public WaterPumpFlowController pumpFlow;
    public GameObject waterParticlePrefab;
    public GameObject[] itemsToDisableOnTopFloor;
    public ParticleSystem[] brokenPipeParticles;
    #endregion

    #region Electric
    [Space(5)]
    [Header("Electricity")]
    public GameObject ElectricHideInCloseUp;
    public GameObject ElectricWithSwitchBoard;
    public GameObject ElectricNoSwitchBoard;
    public MeshRenderer DownflowWire;
    public MeshRenderer upflowWire;
    public UtilityHorizontalFlow horizontalElecFlow;
    public GameObject sparksPrefab;
    #endregion

    /// <summary>
    /// officeRoomPrefabs must hold at least one prefab with a SingleRoom, otherwise room width
    /// cannot be read and every layout calculation fails.
    /// </summary>
    void Awake()
    {
        this.downPipePropertyBlock = new MaterialPropertyBlock();
        this.downWirePropertyBlock = new MaterialPropertyBlock();
        this._roomWidth = this.officeRoomPrefabs[0].GetComponent<SingleRoom>().roomWidth;
    }

    /// <summary>
    /// Records the requested type first so previousNonUtilityFloorType keeps it even when the floor
    /// becomes a utility floor. Here the utility test ignores the top floor; only the modulo rule
    /// applies.
    /// </summary>
    public void createFloor(BuildingEnums.FloorType typeOfFloor)
    {
        if (typeOfFloor != BuildingEnums.FloorType.Utility)
        {
            this._previousNonUtilityFloorType = typeOfFloor;
        }

        var shouldBeUtilityFloor = CheckIfThisIsUtilityFloor(this.singleFloor.floorNumber);
        this.updateUtilitiesSetUp(shouldBeUtilityFloor);

        singleFloor.floorType = shouldBeUtilityFloor ? BuildingEnums.FloorType.Utility : typeOfFloor;

        // Floor 1 in the scene named "Skyscraper" is always a storefront floor, overriding both
        // the requested type and the utility rule.
        if (this.singleFloor.floorNumber == 1 && SceneManager.GetActiveScene().name == "Skyscraper")
        {
            singleFloor.floorType = BuildingEnums.FloorType.StoreFront;
        }
    }

    /// <summary>
    /// Re-evaluates the floor after the building changes height, this time counting the top floor
    /// as a utility floor. Reading singleFloor on the next line also fills the _singleFloor cache
    /// used directly below.
    /// </summary>
    public void updateWhenBuildingChanged()
    {
        var shouldBeUtilityFloor = CheckIfThisIsUtilityFloor(this.singleFloor.floorNumber, true);
        this.updateUtilitiesSetUp(shouldBeUtilityFloor);

        // A floor that becomes utility loses its occupants, and the top-floor items and room
        // actions are switched on whether it is now the top floor.
        if (shouldBeUtilityFloor)
        {
            this._singleFloor.floorType = BuildingEnums.FloorType.Utility;
            if (this.singleFloor.people.Count > 0)
            {
                this.singleFloor.RemovePeople();
            }
            var isTopFloor = this.singleFloor.floorNumber == BuildingGenerator.sharedInstance.TopFloorNumber;
            for (var i = 0; i < this.itemsToDisableOnTopFloor.Length; i++)
            {
                this.itemsToDisableOnTopFloor[i].SetActive(!isTopFloor);
            }

            var children = this.GetComponentsInChildren<SingleRoom>();
            for (var i = 0; i < children.Length; i++)
            {
                children[i].actionOnTopFloor(isTopFloor);
            }
        }
        else if (this._singleFloor.floorType == BuildingEnums.FloorType.Utility && !shouldBeUtilityFloor)
        {
            var floorType = BuildingEnums.FloorType.Undefined;
            var floorDown = BuildingGenerator.sharedInstance.getFloor(this._singleFloor.floorNumber - 2);
            if (floorDown != null)
            {
                var floorDownState = floorDown.floorCreator.previousNonUtilityFloorType;
                if (floorDownState == BuildingEnums.FloorType.Office || floorDownState == BuildingEnums.FloorType.Residential)
                {
                    floorType = floorDownState;
                }
                else if (BuildingGenerator.sharedInstance.lastFloorTypeAdded != BuildingEnums.FloorType.Undefined)
                {
                    floorType = BuildingGenerator.sharedInstance.lastFloorTypeAdded;
                }
                else
                {
                    floorType = UnityEngine.Random.value > 0.5f ? BuildingEnums.FloorType.Office : BuildingEnums.FloorType.Residential;
                }
            }
            else
            {
                floorType = UnityEngine.Random.value > 0.5f ? BuildingEnums.FloorType.Office : BuildingEnums.FloorType.Residential;
            }

            this._singleFloor.floorType = floorType;
        }
        // Needs the staircases to exist already, so generateRoomsOfType must have run on this
        // floor before.
        this.rotateStairs();

        this.gameObject.name = "Prefab SingleFloor(Clone) " + this.singleFloor.floorNumber;
        // SetParent to the grandparent and back leaves the same parent but moves this floor to the
        // end of its sibling list, which Unity does on every reparent.
        var previousParent = this._singleFloor.transform.parent;
        this._singleFloor.transform.SetParent(previousParent.parent);
        this._singleFloor.transform.SetParent(previousParent);
    }

    public void triggerVerticalElectricSparkFlowOnTap()
    {
        this.triggerUtilityParticlesFlow(BuildingEnums.UtilityType.Electricity);
    }

    public void triggerVerticalWaterParticleFlowOnTap()
    {
        this.triggerUtilityParticlesFlow(BuildingEnums.UtilityType.Water);
    }

    #region Water
    /// <summary>
    /// _FillBottomUp is written as 1 for bottom-up and 0 for top-down; it shares
    /// downPipePropertyBlock, so the current level set by the other methods is kept.
    /// </summary>
    public void SetDownPipeFillDirection(bool toFillBottomUp)
    {
        var directionValue = toFillBottomUp ? 1f : 0f;
        this.downPipePropertyBlock.SetFloat("_FillBottomUp", directionValue);
        this.DownflowPipe.SetPropertyBlock(this.downPipePropertyBlock);
    }

    /// <summary>
    /// Stores the water level in the pipe's property block and, on non-utility floors only, passes
    /// the same level and direction to the horizontal pipe so it fills in step with the vertical
    /// one.
    /// </summary>
    public void SetDownPipeReferenceWaterLevel(float waterLevel, bool isFilling)
    {
        if (this.DownflowPipe != null)
        {
            this.downPipePropertyBlock.SetFloat("_SectionFlowWorldY", waterLevel);

            this.DownflowPipe.SetPropertyBlock(this.downPipePropertyBlock);
        }
        if (this._singleFloor.floorType != BuildingEnums.FloorType.Utility
            && this.horizontalWaterFlow != null)
        {
            this.horizontalWaterFlow.updateFlowFromVerticalPipe(waterLevel, isFilling);
        }
    }
    #endregion

    #region Electric
    public void SetDownElecWireFillDirection(bool toFillBottomUp)
    {
        var directionValue = toFillBottomUp ? 1f : 0f;
        this.downWirePropertyBlock.SetFloat("_FillBottomUp", directionValue);
        this.DownflowWire.SetPropertyBlock(this.downWirePropertyBlock);
    }

    /// <summary>
    /// Electric counterpart of SetDownPipeReferenceWaterLevel, driving the wire renderer and the
    /// horizontal electric flow.
    /// </summary>
    public void SetDownElecWireReferenceElectricityLevel(float electricLevel, bool isFilling)
    {
        if (this.DownflowWire != null)
        {
            this.downWirePropertyBlock.SetFloat("_SectionFlowWorldY", electricLevel);

            this.DownflowWire.SetPropertyBlock(this.downWirePropertyBlock);
        }
        if (this._singleFloor.floorType != BuildingEnums.FloorType.Utility
            && this.horizontalElecFlow != null)
        {
            this.horizontalElecFlow.updateFlowFromVerticalPipe(electricLevel, isFilling);
        }
    }
    #endregion


    #region resets

    /// <summary>
    /// Puts the down pipe back at the start level with top-down direction and empties the
    /// horizontal pipe on non-utility floors.
    /// </summary>
    public void ResetWaterFlow()
    {
        if (this.DownflowPipe != null)
        {
            this.downPipePropertyBlock.SetFloat("_SectionFlowWorldY", DownflowPipesStartLevelY);
            downPipePropertyBlock.SetFloat("_FillBottomUp", 0);
            this.DownflowPipe.SetPropertyBlock(this.downPipePropertyBlock);
        }
        if (this._singleFloor.floorType != BuildingEnums.FloorType.Utility
            && this.horizontalWaterFlow != null)
        {
            this.horizontalWaterFlow.clearToEmpty();
        }
    }

    public void ResetElectricityFlow()
    {
        if (DownflowWire != null)
        {
            downWirePropertyBlock.SetFloat("_SectionFlowWorldY", DownflowPipesStartLevelY);
            downWirePropertyBlock.SetFloat("_FillBottomUp", 0);
            this.DownflowWire.SetPropertyBlock(this.downWirePropertyBlock);
        }
        if (this._singleFloor.floorType != BuildingEnums.FloorType.Utility
            && this.horizontalElecFlow != null)
        {
            this.horizontalElecFlow.clearToEmpty();
        }
    }

    /// <summary>
    /// Sets the wire to the far negative level, 10000 below zero, so it shows as filled at once,
    /// and fills the horizontal wire directly instead of animating it.
    /// </summary>
    public void setElectricityFilledDirectly()
    {
        if (DownflowWire != null)
        {
            downWirePropertyBlock.SetFloat("_SectionFlowWorldY", -10000);
            downWirePropertyBlock.SetFloat("_FillBottomUp", 0);
            this.DownflowWire.SetPropertyBlock(this.downWirePropertyBlock);
        }
        if (this._singleFloor.floorType != BuildingEnums.FloorType.Utility
            && this.horizontalElecFlow != null)
        {
            this.horizontalElecFlow.setToFilledDirectly();
        }
    }

    #endregion resets



    #region generate floor types

    /// <summary>
    /// Rebuilds all rooms of this floor for the given type. Existing SingleRoom children are
    /// destroyed (Unity removes them at the end of the frame) and walls hidden by an earlier double
    /// room are shown again before the new layout is placed.
    /// </summary>
    public void generateRoomsOfType(BuildingEnums.FloorType floorType)
    {
        if (floorType != BuildingEnums.FloorType.Utility)
        {
            this._previousNonUtilityFloorType = floorType;
        }
        this.spawnedRooms.Clear();
        var rooms = this.roomsParentTo.GetComponentsInChildren<SingleRoom>();
        for (var i = 0; i < rooms.Length; i++)
        {
            Destroy(rooms[i].gameObject);
        }

        for (var i = 0; i < this._roomWalls.Count; i++)
        {
            var wall = this._roomWalls[i];
            wall.SetActive(true);
        }

        var floorSize = singleFloor.floorBounds.size;
        var startingX = floorSize.x;
        var localYPos = floorSize.y / 2f;
        var staircaseLeftX = -1f * startingX / 2f;
        // Stairs and walls are spawned once per floor and reused on later rebuilds.
        if (this._leftStaircase == null || this._rightStaircase == null)
        {
            this.spawnStairsAndWalls(staircaseLeftX, this.wallWidth, this._roomWidth, numberOfRoomsPerFloor, localYPos);
        }

        if (floorType == BuildingEnums.FloorType.Utility)
        {
            this.spawnUtilityFloor(staircaseLeftX, this.wallWidth, this._roomWidth, numberOfRoomsPerFloor, localYPos);
        }
        else if (floorType == BuildingEnums.FloorType.StructureCloseUpSpecial)
        {
            this.spawnStructureSpecialFloor(staircaseLeftX, this.wallWidth, this._roomWidth, numberOfRoomsPerFloor, localYPos);
        }
        else if (floorType == BuildingEnums.FloorType.StoreFront)
        {
            this.spawnStoreFrontFloor(numberOfRoomsPerFloor, localYPos);
        }
        else
        {
            // Office and Residential use the regular path; any other type not handled above gets
            // the residential prefab sets.
            var wholeRoomSize = this.GetWholeRoomSize();
            var initialOffset = this.GetInitialOffset();

            var regularRoomPrefabs = floorType == BuildingEnums.FloorType.Office ? this.officeRoomPrefabs : this.residentialRoomPrefabs;
            var doubleRoomPrefabs = floorType == BuildingEnums.FloorType.Office ? this.officeDoubleRoomPrefabs : this.residentialDoubleRoomPrefabs;
            var bathRoomPrefabs = floorType == BuildingEnums.FloorType.Office ? this.officeBathroomPrefabs : this.residentialBathroomPrefabs;

            //randomize order
            SpawnUndergroundObjects.shuffleList(regularRoomPrefabs);
            SpawnUndergroundObjects.shuffleList(bathRoomPrefabs);
            SpawnUndergroundObjects.shuffleList(doubleRoomPrefabs);

            BuildingEnums.RoomType spawnedRoomType;

            var currIndexOnRegularRooms = 0;
            var currIndexOnDoubleRooms = 0;

            // One chance in three of a double room; Random.Range with ints excludes the maximum,
            // so its slot is 1 to 4 and the slot after it (at most 5) is still on the floor.
            var shouldSpawnDoubleRoom = Random.Range(0, 3) == 0;
            var spawnDoubleRoomAtIndex = Random.Range(1, numberOfRoomsPerFloor - 1);
            for (var roomIndex = 0; roomIndex < numberOfRoomsPerFloor; roomIndex++)
            {
                var roomXPos = initialOffset + roomIndex * wholeRoomSize;

                GameObject prefabToSpawn;
                // Slot 0 always holds a random bathroom prefab.
                if (roomIndex == 0)
                {
                    prefabToSpawn = bathRoomPrefabs[UnityEngine.Random.Range(0, bathRoomPrefabs.Length)];
                    spawnedRoomType = BuildingEnums.RoomType.Bathroom;
                }
                else
                {
                    // A double room is centred half a whole room to the right so it spans slots k
                    // and k + 1, hides the wall between them and skips slot k + 1. With room width
                    // 2 and wall 0.05 it moves 1.025 to the right.
                    if (shouldSpawnDoubleRoom && roomIndex == spawnDoubleRoomAtIndex && doubleRoomPrefabs != null && doubleRoomPrefabs.Length > 0)
                    {
                        roomXPos += wholeRoomSize / 2;
                        prefabToSpawn = doubleRoomPrefabs[currIndexOnDoubleRooms++ % doubleRoomPrefabs.Length];
                        spawnedRoomType = BuildingEnums.RoomType.Other;
                        this._roomWalls[roomIndex + 1].SetActive(false);
                        shouldSpawnDoubleRoom = false;
                        roomIndex++;
                    }
                    else
                    {
                        // Regular rooms cycle through the shuffled array, so a prefab repeats only
                        // when there are fewer prefabs than slots.
                        prefabToSpawn = regularRoomPrefabs[currIndexOnRegularRooms++ % regularRoomPrefabs.Length];
                        spawnedRoomType = BuildingEnums.RoomType.Other;
                    }
                }

                GameObject room = Instantiate(prefabToSpawn) as GameObject;
                room.transform.SetParent(this.roomsParentTo.transform, true);
                room.transform.localPosition = new Vector3(roomXPos, localYPos, 0);

                var singleRoom = room.GetComponent<SingleRoom>();
                singleRoom.roomType = spawnedRoomType;
                // indexOnFloor counts spawned rooms, not slots, so after a double room the indices
                // stay contiguous.
                singleRoom.indexOnFloor = this.spawnedRooms.Count;
                singleRoom.floorNumber = this.singleFloor.floorNumber;
                this.spawnedRooms.Add(singleRoom);
            }
        }
    }

    #endregion


    #region help spawn floors

    /// <summary>
    /// Centre X of slot 0: left floor edge, outer wall, the half-width staircase (half a room), the
    /// first dividing wall, then half a room. For a 16-wide floor with room width 2 and wall 0.05
    /// this is -8 + 0.05 + 1 + 0.05 + 1 = -5.9.
    /// </summary>
    public float GetInitialOffset()
    {
        var size = this.singleFloor.floorBounds.size;
        var floorWidth = size.x;

        return -1f * floorWidth / 2f + wallWidth + this._roomWidth / 2f + this.wallWidth + this._roomWidth / 2f;
    }

    /// <summary>
    /// Distance between the centres of neighbouring slots, e.g. 2 + 0.05 = 2.05; slot i sits at
    /// GetInitialOffset() + i times this.
    /// </summary>
    public float GetWholeRoomSize()
    {
        return this._roomWidth + wallWidth;
    }

    /// <summary>
    /// Returns the first spawned room, or null when the floor has none.
    /// </summary>
    public SingleRoom GetRoomAtX(float X)
    {
        if (this.spawnedRooms.Count > 0)
        {
            return this.spawnedRooms[0];
        }
        return null;
    }

    /// <summary>
    /// Even-numbered floors have rotated stairs, so the stair direction alternates floor by floor.
    /// </summary>
    public bool stairsAreRotated()
    {
        return this.singleFloor.floorNumber % 2 == 0;
    }

    /// <summary>
    /// Centres the single long utility room on the floor: roomsPerFloor / 2 is integer division, so
    /// with 6 rooms, room width 2, wall 0.05 and startX -8 this gives -8 + 0.2 + 1 + 6 = -0.8.
    /// </summary>
    void spawnUtilityFloor(float startX, float wallWidth, float roomWidth, int roomsPerFloor, float localYPos)
    {
        var roomXPosition = startX + 4 * wallWidth + (roomWidth / 2f) + roomWidth * (roomsPerFloor / 2);

        GameObject utilityRoom = Instantiate(this.utilityRoomPrefab) as GameObject;
        utilityRoom.transform.parent = this.roomsParentTo.transform;
        utilityRoom.transform.localPosition = new Vector3(roomXPosition, localYPos, 0);
    }

    void spawnStructureSpecialFloor(float startX, float wallWidth, float roomWidth, int roomsPerFloor, float localYPos)
    {
        var roomXPosition = startX + 4 * wallWidth + (roomWidth / 2f) + roomWidth * (roomsPerFloor / 2);

        GameObject utilityRoom = Instantiate(this.structureCloseUpPrefab) as GameObject;
        utilityRoom.transform.parent = this.roomsParentTo.transform;
        utilityRoom.transform.localPosition = new Vector3(roomXPosition, localYPos, 0);
    }

    /// <summary>
    /// Fills the slots in pairs: each even slot starts a new storefront group, drawn from three
    /// distinct group indices, with a random prefab of its pair, and the following odd slot takes
    /// the other prefab of the same group. Six slots use exactly three groups.
    /// </summary>
    void spawnStoreFrontFloor(int roomsPerFloor, float localYPos)
    {
        var wholeRoomSize = this.GetWholeRoomSize();
        var initialOffset = this.GetInitialOffset();

        var uniqueStoreFrontsGroupIndices = this.uniqueStoreFrontsIndices(3, this.storeFrontGroups.Length);

        var currStoreFrontGroup = this.storeFrontGroups[0];
        var currStoreFrontGroupIndex = 0;
        var implement2PerStoreFrontGroupPrefabIndex = 0;

        for (var roomIndex = 0; roomIndex < roomsPerFloor; roomIndex++)
        {
            var roomXPos = initialOffset + roomIndex * wholeRoomSize;

            GameObject prefabToSpawn = null;

            if (roomIndex % 2 == 0)
            {
                var storeFrontIndex = uniqueStoreFrontsGroupIndices[currStoreFrontGroupIndex];
                currStoreFrontGroupIndex++;
                currStoreFrontGroup = this.storeFrontGroups[storeFrontIndex];
                var implement2PerStoreFrontGroup = UnityEngine.Random.value > 0.5f ? 0 : 1;
                implement2PerStoreFrontGroupPrefabIndex = implement2PerStoreFrontGroup;
                prefabToSpawn = currStoreFrontGroup.prefabs[implement2PerStoreFrontGroup];
            }
            else
            {
                var prefabIndex = implement2PerStoreFrontGroupPrefabIndex == 0 ? 1 : 0;
                prefabToSpawn = currStoreFrontGroup.prefabs[prefabIndex];
            }

            GameObject room = Instantiate(prefabToSpawn) as GameObject;
            room.transform.SetParent(this.roomsParentTo.transform, true);
            room.transform.localPosition = new Vector3(roomXPos, localYPos, 0);

            var singleRoom = room.GetComponent<SingleRoom>();
            singleRoom.roomType = BuildingEnums.RoomType.StoreFront;
            singleRoom.indexOnFloor = roomIndex;
            singleRoom.floorNumber = this.singleFloor.floorNumber;
            this.spawnedRooms.Add(singleRoom);
        }
    }

    /// <summary>
    /// Odd floors get a yaw of 180 on the left staircase and 0 on the right; even floors add 180 to
    /// both, giving 360 and 180, so stairs face the opposite way on alternate floors.
    /// </summary>
    void rotateStairs()
    {
        var num = 0;
        if (this.stairsAreRotated())
        {
            num = 180;
        }
        this._leftStaircase.transform.eulerAngles = new Vector3(this._leftStaircase.transform.eulerAngles.x, num + 180, this._leftStaircase.transform.eulerAngles.z);
        this._rightStaircase.transform.eulerAngles = new Vector3(this._rightStaircase.transform.eulerAngles.x, num, this._rightStaircase.transform.eulerAngles.z);
    }

    /// <summary>
    /// Lays out the fixed frame of the floor from the left edge startX: a half-width staircase at
    /// each end, an outer wall at each end and roomsPerFloor + 1 dividing walls spaced one room
    /// plus one wall apart.
    /// </summary>
    void spawnStairsAndWalls(float startX, float wallWidth, float roomWidth, int roomsPerFloor, float localYPos)
    {
        // LEFT
        float halfRoomPosition = startX + wallWidth + roomWidth / 4f;

        _leftStaircase = Instantiate(this.halfRoomPrefab) as GameObject;
        _leftStaircase.transform.parent = this.transform;
        _leftStaircase.transform.localPosition = new Vector3(halfRoomPosition, localYPos, 0);

        //RIGHT
        float rightSideStaircaseX = startX + wallWidth + wallWidth * (roomsPerFloor + 1) + roomWidth * roomsPerFloor + roomWidth / 2f + roomWidth / 4f;

        _rightStaircase = Instantiate(this.halfRoomPrefab) as GameObject;
        _rightStaircase.transform.parent = this.transform;
        _rightStaircase.transform.localPosition = new Vector3(rightSideStaircaseX, localYPos, 0);

        this.rotateStairs();

        //LEFT Wall
        GameObject leftDivider = Instantiate(this.wallPrefab) as GameObject;
        leftDivider.transform.parent = this.transform;
        leftDivider.transform.localPosition = new Vector3(startX, localYPos, 0);

        //RIGHT Wall
        float rightSideDividerX = rightSideStaircaseX + roomWidth / 4f;

        GameObject rightDivider = Instantiate(this.wallPrefab) as GameObject;
        rightDivider.transform.parent = this.transform;
        rightDivider.transform.localPosition = new Vector3(rightSideDividerX, localYPos, 0);

        // Rooms Walls
        float wallStartPositionX = startX + wallWidth + roomWidth / 2f;
        float wholeRoomSizeAndOneWall = wallWidth + roomWidth;

        for (var i = 0; i < roomsPerFloor + 1; i++)
        {
            var wallPositionX = wallStartPositionX + wholeRoomSizeAndOneWall * i;

            GameObject wall = Instantiate(this.wallPrefab) as GameObject;
            wall.transform.parent = this.transform;
            wall.transform.localPosition = new Vector3(wallPositionX, localYPos, 0);

            this._roomWalls.Add(wall);
        }
    }
    #endregion help spawn floors


    /// <summary>
    /// Builds the list 0..total-1 and draws three values from it, removing each drawn value so the
    /// three indices are distinct; total must be at least three.
    /// </summary>
    int[] uniqueStoreFrontsIndices(int numToSelect, int total)
    {
        var indices = new int[numToSelect];
        var totalAsList = new List<int>();
        for (var i = 0; i < total; i++)
        {
            totalAsList.Add(i);
        }
        indices[0] = totalAsList.RandomlySelectValue();
        totalAsList.Remove(indices[0]);

        indices[1] = totalAsList.RandomlySelectValue();
        totalAsList.Remove(indices[1]);

        indices[2] = totalAsList.RandomlySelectValue();
        totalAsList.Remove(indices[2]);
        return indices;
    }

    /// <summary>
    /// Sets up water and electricity for the utility or ordinary layout and adds, resets or removes
    /// the section controller to match.
    /// </summary>
    void updateUtilitiesSetUp(bool isUtilityFloor)
    {
        this.UpdateThisFloorWaterSetUp(isUtilityFloor);
        this.UpdateThisFloorElectricitySetUp(isUtilityFloor);
        this.AddOrRemoveUtilitySectionController(isUtilityFloor);
    }

    /// <summary>
    /// Utility floors are every multiple of NumFloorsPerUtilitySection; with 5 floors per section,
    /// floors 5 and 10 qualify. When asked, the top floor counts as utility too.
    /// </summary>
    public static bool CheckIfThisIsUtilityFloor(int thisFloorNumber, bool shouldTakeAccountTopFloor = false)
    {
        var isUtilityType = false;

        isUtilityType = (thisFloorNumber % BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection) == 0;

        if (shouldTakeAccountTopFloor)
        {
            var isTopFloor = thisFloorNumber == BuildingGenerator.sharedInstance.TopFloorNumber;

            if (isTopFloor)
            {
                isUtilityType = true;
            }
        }

        return isUtilityType;
    }

    /// Water
    void UpdateThisFloorWaterSetUp(bool isUtilityFloor)
    {
        // Utility floors show the plumbing with the pump, others the plumbing without it; the down
        // pipe is also reset to the start level.
        this.PlumbingNoPump.SetActive(!isUtilityFloor);
        this.PlumbingWithPump.SetActive(isUtilityFloor);

        if (this.DownflowPipe != null)
        {
            this.downPipePropertyBlock.SetFloat("_SectionFlowWorldY", DownflowPipesStartLevelY);
            this.DownflowPipe.SetPropertyBlock(this.downPipePropertyBlock);
        }
    }

    /// Electricity
    void UpdateThisFloorElectricitySetUp(bool isUtilityFloor)
    {
        this.ElectricNoSwitchBoard.SetActive(!isUtilityFloor);
        this.ElectricWithSwitchBoard.SetActive(isUtilityFloor);

        if (this.DownflowWire != null)
        {
            this.downWirePropertyBlock.SetFloat("_SectionFlowWorldY", DownflowPipesStartLevelY);
            this.DownflowWire.SetPropertyBlock(this.downWirePropertyBlock);
        }
    }

    /// <summary>
    /// A utility floor keeps one UtilitySectionController: an existing one is reset, otherwise one
    /// is added; non-utility floors lose theirs.
    /// </summary>
    void AddOrRemoveUtilitySectionController(bool isUtilityFloor)
    {
        if (isUtilityFloor)
        {
            var utilitySectionController = this.gameObject.GetComponent<UtilitySectionController>();
            if (utilitySectionController != null)
            {
                utilitySectionController.ResetAllUtilitiesForThisSection();
            }
            else
            {
                utilitySectionController = this.gameObject.AddComponent<UtilitySectionController>();
            }
        }
        else
        {
            var utilitySectionController = this.GetComponent<UtilitySectionController>();
            if (utilitySectionController != null)
            {
                Destroy(utilitySectionController);
            }
        }
    }

    //simple one directional one to take down directly after vertical flow(a chain reaction)
    void triggerHorizontalUtilityParticleFlowAfterVerticalFlow(BuildingEnums.UtilityType utilityType)
    {
        Vector3 downFlowPosition;
        float horizontalParticleSpeed;
        float particleLocalOffsetY;

        if (utilityType == BuildingEnums.UtilityType.Electricity)
        {
            downFlowPosition = this.DownflowWire.gameObject.transform.position;
            particleLocalOffsetY = electricParticleLocalOffsetY;
            horizontalParticleSpeed = electricSpeed;
        }
        else
        {
            downFlowPosition = this.DownflowPipe.gameObject.transform.position;
            horizontalParticleSpeed = waterSpeed;
            particleLocalOffsetY = waterParticleLocalOffsetY;
        }

        GameObject particlePrefab = (utilityType == BuildingEnums.UtilityType.Electricity) ? sparksPrefab : waterParticlePrefab;

        if (utilityType == BuildingEnums.UtilityType.Electricity || utilityType == BuildingEnums.UtilityType.Water)
        {
            GameObject sparkRight = Instantiate(particlePrefab, downFlowPosition, Quaternion.identity) as GameObject;
            sparkRight.transform.parent = this.transform;

            var localPosition = sparkRight.transform.localPosition;
            // Only local Y is replaced, so the particle keeps the down pipe's X and Z but sits at
            // the fixed offset within this floor.
            sparkRight.transform.localPosition = new Vector3(localPosition.x, particleLocalOffsetY, localPosition.z);

            var duration = movementRight / horizontalParticleSpeed;
            var x = sparkRight.transform.position.x + movementRight;

            sparkRight.transform.DOMoveX(x, duration).OnComplete(() =>
            {
                Destroy(sparkRight.gameObject);
            });
        }

        if (utilityType == BuildingEnums.UtilityType.Electricity)
        {
            GameObject sparkLeft = Instantiate(particlePrefab, downFlowPosition, Quaternion.identity) as GameObject;
            sparkLeft.transform.parent = this.transform;

            var localPosition = sparkLeft.transform.localPosition;
            sparkLeft.transform.localPosition = new Vector3(localPosition.x, particleLocalOffsetY, localPosition.z);

            float movementLeft = this._roomWidth * 5f;
            var xForLeft = sparkLeft.transform.position.x - movementLeft;

            sparkLeft.transform.DOMoveX(xForLeft, 1.5f).OnComplete(() =>
            {
                Destroy(sparkLeft.gameObject);
            });
        }
    }

    /// <summary>
    /// Electricity plays one flow; water plays three through multipleParticleFlows.
    /// </summary>
    public void triggerUtilityParticlesFlow(BuildingEnums.UtilityType utilityType)
    {
        if (utilityType == BuildingEnums.UtilityType.Electricity)
        {
            this.utilityParticleFlowOnce(BuildingEnums.UtilityType.Electricity);
        }
        else
        {
            this.StartCoroutine(this.multipleParticleFlows(BuildingEnums.UtilityType.Water));
        }
    }

    /// <summary>
    /// Sends one spark down the wire by half a room width per floor the floor number is above the
    /// section boundary, at 4 units per second. With 5 floors per section, floor 7 and room width 2
    /// give 2 units in 0.5 s; on a utility floor the distance is 0.
    /// </summary>
    public void triggerElectricityDownFlowOnTap()
    {
        GameObject spark = Instantiate(sparksPrefab, this.DownflowWire.transform.position, Quaternion.identity) as GameObject;
        spark.transform.parent = this.transform;

        int numFloorsInThisUtilitySection = this.singleFloor.floorNumber % BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection;

        var amountOfFloorHeight = (numFloorsInThisUtilitySection * this.roomWidth / 2f);

        var duration = amountOfFloorHeight / 4f;
        var y = spark.transform.position.y - amountOfFloorHeight;

        spark.transform.DOMoveY(y, duration).OnComplete(() =>
        {
            Destroy(spark.gameObject);
        });
    }

    /// <summary>
    /// Three water flows 0.15 s apart; every iteration plays water whatever type is passed.
    /// </summary>
    IEnumerator multipleParticleFlows(BuildingEnums.UtilityType utilityType)
    {
        //spawn a few bonus particles
        for (var i = 0; i < 3; i++)
        {
            this.utilityParticleFlowOnce(BuildingEnums.UtilityType.Water);
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Animates one particle up the up pipe or wire to the next utility floor, across to the down
    /// pipe's X, then back down to the starting height, where it is destroyed. The descent starts
    /// the horizontal flows on the floors it passes.
    /// </summary>
    void utilityParticleFlowOnce(BuildingEnums.UtilityType utilityType)
    {
        float downFlowX;
        GameObject particlePrefab = (utilityType == BuildingEnums.UtilityType.Electricity) ? sparksPrefab : waterParticlePrefab;

        Vector3 upFlowPosition;
        float speed;
        if (utilityType == BuildingEnums.UtilityType.Electricity)
        {
            upFlowPosition = this.upflowWire.gameObject.transform.position;
            downFlowX = this.DownflowWire.gameObject.transform.position.x;
            speed = electricSpeed;
        }
        else
        {
            upFlowPosition = this.upflowPipe.gameObject.transform.position;
            downFlowX = this.DownflowPipe.gameObject.transform.position.x;
            speed = waterSpeed;
        }
        GameObject spark = Instantiate(particlePrefab, upFlowPosition, Quaternion.identity) as GameObject;

        float upFlowBottom = upFlowPosition.y;

        // Floor count comes from the generator's next utility floor for this floor's index plus
        // one, minus this floor's number. With floor height 3 and 2 floors, water rises 6 units in
        // 6 / 2 = 3 s.
        var indexOfNextUtilityFloor = BuildingGenerator.sharedInstance.nextUtilityFloorIndexFromGivenFloor(this.singleFloor.indexOfFloor) + 1;
        var numFloorFromUtilityFloor = indexOfNextUtilityFloor - this.singleFloor.floorNumber;
        float floorHeight = BuildingGenerator.sharedInstance.floorHeight * numFloorFromUtilityFloor;

        var floorYRelativeChange = upFlowPosition.y + floorHeight;

        var moveDuration = floorHeight / speed;
        spark.transform.DOMoveY(floorYRelativeChange, moveDuration).OnComplete(() =>
        {
            // The second DOMoveX argument is a duration: 1 s across for sparks and 0.1 s for
            // water.
            float horizontalMovementSpeed = (utilityType == BuildingEnums.UtilityType.Electricity) ? 1f : 0.1f;
            spark.transform.DOMoveX(downFlowX, horizontalMovementSpeed).OnComplete(() =>
            {
                // Snaps exactly to the down pipe's X and sets Z to 0 before the descent, which
                // takes as long as the climb.
                spark.transform.position = new Vector3(downFlowX, spark.transform.position.y, 0);
                spark.transform.DOMoveY(upFlowBottom, moveDuration).OnComplete(() =>
                {
                    Destroy(spark.gameObject);
                });
                this.StartCoroutine(sequentialHorizontalParticleFlowAcrossFloors(moveDuration, utilityType, numFloorFromUtilityFloor));
            });
        });
    }

    /// <summary>
    /// Spreads the horizontal effects over the descent time: with 3 floors and 3 s, the delay is 1
    /// s, so floors[2] fires at 1 s and floors[1] at 2 s. The loop stops before element 0, which
    /// gets no horizontal effect.
    /// </summary>
    IEnumerator sequentialHorizontalParticleFlowAcrossFloors(float totalDuration, BuildingEnums.UtilityType utility, int numFloorFromUtilityFloor)
    {
        var floors = BuildingGenerator.sharedInstance.getFloors(this.singleFloor.indexOfFloor, numFloorFromUtilityFloor);
        if (floors != null)
        {
            float delay = totalDuration / floors.Count;

            for (int i = floors.Count - 1; i > 0; i--)
            {
                yield return new WaitForSeconds(delay);
                floors[i].floorCreator.triggerHorizontalUtilityParticleFlowAfterVerticalFlow(utility);
            }
        }
    }

    /// <summary>
    /// Empties the horizontal water pipe on non-utility floors; the broken pipe particles are
    /// started separately by brokenPipeEffect.
    /// </summary>
    public void breakWaterPipe()
    {
        if (this._singleFloor.floorType != BuildingEnums.FloorType.Utility
            && this.horizontalWaterFlow != null)
        {
            this.horizontalWaterFlow.clearToEmpty();
        }
    }

    /// <summary>
    /// Stops every broken pipe particle system, kills each WaterBreakHazard under this floor and
    /// passes false together with the inverse of isWaterBroken to every spawned room.
    /// </summary>
    public void repairWaterPipe()
    {
        if (this.brokenPipeParticles != null)
        {
            for (int i = 0; i < this.brokenPipeParticles.Length; i++)
            {
                ParticleSystem particleSystem = this.brokenPipeParticles[i];
                if (particleSystem != null)
                {
                    particleSystem.Stop();
                }
            }
        }

        //stop hazards on this floor
        var hazards = this.GetComponentsInChildren<WaterBreakHazard>();
        if (hazards.Length > 0)
        {
            for (int i = 0; i < hazards.Length; i++)
            {
                WaterBreakHazard hazard = hazards[i];
                if (hazard != null)
                {
                    hazard.killHazard();
                }
            }
        }

        for (var i = 0; i < this.spawnedRooms.Count; i++)
        {
            var room = this.spawnedRooms[i];
            room.breakOrRepairWaterPipe(false, !isWaterBroken);
        }
    }

    /// <summary>
    /// Moves every broken pipe particle system to 0.5 left of the room at lowestRoomIndex, keeping
    /// its own height and Z 0, and plays it; an index at or beyond the room count does nothing.
    /// </summary>
    public void brokenPipeEffect(int lowestRoomIndex)
    {
        var roomCount = this.spawnedRooms.Count;
        if (lowestRoomIndex < roomCount)
        {
            if (this.brokenPipeParticles != null)
            {
                for (int i = 0; i < this.brokenPipeParticles.Length; i++)
                {
                    var roomPosition = this.spawnedRooms[lowestRoomIndex].transform.position;

                    ParticleSystem particleSystem = this.brokenPipeParticles[i];
                    if (particleSystem != null)
                    {
                        var particlePosition = new Vector3(roomPosition.x - 0.5f, particleSystem.gameObject.transform.position.y, 0);
                        particleSystem.transform.position = particlePosition;
                        particleSystem.Play();
                    }
                }
            }
        }
    }
}
