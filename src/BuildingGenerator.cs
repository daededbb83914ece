/*
 * Builds the tower as a vertical stack of floor objects and keeps the ordered floor list, the
 * floors' index numbers and their world positions in step. Floors come from default generation in
 * Awake, from tray and removal events, or from the level deserializer. Each add or remove goes
 * through addFloor or removeFloor, which update the top marker and the foundation and raise the
 * static events. The user-facing paths then renumber the floors, reposition them and notify each
 * floor's creator. An optional empty placeholder floor can be shown at an index, which pushes
 * every floor from that index upward by one floor height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingGenerator : MonoBehaviour, IAudioVariable {
	public delegate void BuildingGeneratorEvent(BuildingGenerator buildingGenerator);

	public delegate void BuildingGeneratorFloorAddedEvent(BuildingGenerator buildingGenerator,
		SingleFloor singleFloor);

	/// <summary>
	/// Index of the default floor that gets the close-up structure floor instead of a random one,
	/// when generateStructureDefaultFloors is set.
	/// </summary>
	private const int FloorToGenerateBlankFloorStructureCU = 7;

	// Prefab of generic single floor
	public SingleFloor FloorPrefab;
	/// <summary>
	/// Set by the first Awake, and any later instance destroys its own GameObject.
	/// </summary>
	private static BuildingGenerator _instance;

	[TagAttribute] public string floorTag = "floor";
	[TagAttribute] public string emptyFloorTag = "emptyFloor";
	[TagAttribute] public string roomTag = "room";

	public GameObject EmptyFloorPrefab;

	// User facing
	[HeaderAttribute( "Raycasts & Tags" )]
	public LayerMask floorLayers;

	public LayerMask roomLayer;

	public Transform ground;
	public float PercentageGrowthFoundationPerFloor = 0.1f;

	[HeaderAttribute( "Used to measure building width" )]
	public MeshRenderer basementFloorMesh;

	public Transform buildingTop;
	public GameObject FoundationPiles;

	[HeaderAttribute( "Generate default floors" )]
	public bool generateDefaultFloors = true;
	public bool isCloseup = true;
	[HideUnlessAttribute( "isCloseup", false )] public bool shouldDisableRoomColliders;
	[HideUnlessAttribute( "generateDefaultFloors", false )] public bool generateStructureDefaultFloors;

	/// <summary>
	/// Shared hit buffer for every non-allocating cast below, so a single query sees at most 80
	/// colliders.
	/// </summary>
	private RaycastHit2D[] _raycastCache = new RaycastHit2D[80];
	public int MaxNumFloors = 50;
	public int MinNumFloors = 10;

	/// <summary>
	/// List order is meant to match each floor's indexOfFloor; shiftFloorNumbers restores that
	/// after inserts and removals.
	/// </summary>
	protected List<SingleFloor> _singleFloors = new List<SingleFloor>();
	private GameObject _emptyFloor;
	/// <summary>
	/// Floor index at which the placeholder sits; it only takes effect while _emptyFloor exists and
	/// is active.
	/// </summary>
	private int _emptyFloorAt;
	private static Bounds _buildingExtents;
	private AudioVariableInfo _addResidential;
	private AudioVariableInfo _addCommercial;

	public static event BuildingGeneratorFloorAddedEvent BuildingGeneratorFloorAdded;
	public static event BuildingGeneratorFloorAddedEvent BuildingGeneratorFloorRemoved;
	public static event BuildingGeneratorEvent BuildingGeneratorInitialized;
	public static event BuildingGeneratorEvent BuildingGeneratorFloorsMoved;
	public static event BuildingGeneratorEvent BuildingGeneratorFloorTypesChanged;
	public static event BuildingGeneratorEvent BuildingGeneratorInitialFloorsCreated;

	public float floorHeight { get; private set; }

	public float floorWidth { get; private set; }

	public float MaxBuildingHeight { get; private set; }

	public BuildingEnums.FloorType lastFloorTypeAdded { get; private set; }

	public Vector3 currentBuildingHeight {
		// Top of the stacked floors, with no placeholder counted; e.g. ground y 0, 12 floors of
		// height 3 gives y 36.
		get { return ground.transform.position + Vector3.up*floorCount*floorHeight; }
	}

	public List<SingleFloor> singleFloors {
		get { return _singleFloors; }
	}

	public bool canRemoveFloors {
		get { return floorCount >= MinNumFloors; }
	}

	public Vector3 GroundLevel {
		get { return ground.transform.position; }
	}

	public float TopFloorWorldPositionY {
		get { return currentBuildingHeight.y; }
		// Moves the ground rather than the floors, so the top ends up at the value; the floors
		// follow only when their positions are next recalculated.
		set { ground.SetPositionY(value - floorCount*floorHeight); }
	}

	public int TopFloorNumber {
		get { return _singleFloors.Count; }
	}

	public int NumFloorsPerUtilitySection {
		get { return 10; }
	}

	public int floorCount {
		get { return _singleFloors.Count; }
	}

	public int maxFloorCount {
		get { return MaxNumFloors; }
	}

	public int minNumFloor {
		get { return MinNumFloors; }
	}

	public static Bounds buildingExtents {
		get { return _buildingExtents; }
	}

	public static BuildingGenerator sharedInstance {
		get {
			// Outside play mode the instance is looked up in the scene, since Awake may not have
			// run; in play mode it is whatever Awake assigned.
			if (_instance == null && Application.isPlaying == false) {
				_instance = FindObjectOfType<BuildingGenerator>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Registers the two pulse variables that userAddFloor fires when an office or residential
	/// floor is added.
	/// </summary>
	public void registerAudioVariables(AudioVariableMasterList master) {
		master.registerAudioVariable("Add Residential", ref _addResidential, 0.0f);
		master.registerAudioVariable("Add Commercial", ref _addCommercial, 0.0f);
	}

	/// <summary>
	/// Subscriptions here are undone in OnDisable; the shader globals turn sway off in close-up and
	/// otherwise turn it on with the ground y as its base.
	/// </summary>
	public void OnEnable() {
		AddFloor_SpawnedTrayItem.FloorAdded += userAddFloorAt;
		SingleFloor.FloorRemoved += userRemoveFloor;
		SkyscraperDeserializer.LevelDeserializerFinishedGlobal += SkyscraperDeserializer_LevelDeserializerFinishedGlobal;

		if (isCloseup) {
			Shader.SetGlobalFloat("_GlobalSwayOn", 0.0f);
		} else {
			Shader.SetGlobalFloat("_GlobalSwayOn", 1.0f);
			Shader.SetGlobalFloat("_GlobalBaseY", GroundLevel.y);
		}
	}

	public void OnDisable() {
		AddFloor_SpawnedTrayItem.FloorAdded -= userAddFloorAt;
		SingleFloor.FloorRemoved -= userRemoveFloor;
		SkyscraperDeserializer.LevelDeserializerFinishedGlobal -= SkyscraperDeserializer_LevelDeserializerFinishedGlobal;
	}

	public void Awake() {
		if (_instance == null) {
			_instance = this;
		} else if (this != _instance) {
			Destroy(gameObject);
		}

		lastFloorTypeAdded = BuildingEnums.FloorType.Undefined;

		// setting up floor width and height based on empty floor prefab
		var size = FloorPrefab.floorBounds.size;
		floorWidth = size.x;
		floorHeight = size.y;

		if (basementFloorMesh != null) {
			_buildingExtents = basementFloorMesh.bounds;
		}

		if (generateDefaultFloors) {
			addDefaultFloors();
		}

		updateTop();

		// E.g. 50 floors of height 3 give 150; it uses the configured maximum, not the current
		// count.
		MaxBuildingHeight = MaxNumFloors*floorHeight;

		if (BuildingGeneratorInitialized != null)
			BuildingGeneratorInitialized(this);
	}

	/// <summary>
	/// Creates MinNumFloors floors one at a time. Each is instantiated at currentBuildingHeight,
	/// which grows by one floor height after each append, so the floors stack without a separate
	/// layout pass.
	/// </summary>
	public void addDefaultFloors() {
		// initialize floor details
		for (int i = 0; i < MinNumFloors; i++) {
			// create the instantiation point and root object
			var goRoot = Instantiate(FloorPrefab, currentBuildingHeight, Quaternion.identity) as SingleFloor;
			goRoot.transform.parent = transform;

			goRoot.isBuiltByDefault = true;
			goRoot.indexOfFloor = i;
			goRoot.name = "Prefab SingleFloor(Clone) " + goRoot.floorNumber;
			
			// decide what type of floor to generate
			if (!generateStructureDefaultFloors) {
				goRoot.createRandomFloor();
			} else {
				if (i == FloorToGenerateBlankFloorStructureCU) {
					goRoot.createStructureCloseUpSpecialFloor();
				} else {
					goRoot.createRandomFloor();
				}
			}

			// The queue x offset differs between close-up and distant views.
			goRoot.elevatorPeopleQueue.posX = isCloseup ? -0.83f : -0.52f;

			addFloor(goRoot);

			// Only the topmost default floor runs its creator update here, once the whole default
			// stack exists.
			if (i == minNumFloor - 1) {
				goRoot.floorCreator.updateWhenBuildingChanged();
			}
		}

		if (BuildingGeneratorInitialFloorsCreated != null)
			BuildingGeneratorInitialFloorsCreated(this);
	}

	/// <summary>
	/// Selects floors by indexOfFloor in [topFloor - numberFloorsBelow, topFloor). E.g. topFloor 12
	/// with 5 below gives indices 7 to 11; topFloor 3 with 5 below starts at 0 and gives 0 to 2.
	/// </summary>
	public List<SingleFloor> getFloorsBelowTarget(int topFloor, int numberFloorsBelow) {
		var singleFloors = new List<SingleFloor>();

		var floorStart = (topFloor <= numberFloorsBelow) ? 0 : topFloor - numberFloorsBelow;

		for (int i = 0; i < _singleFloors.Count; ++i) {
			if (_singleFloors[i].indexOfFloor < topFloor && _singleFloors[i].indexOfFloor >= floorStart) {
				singleFloors.Add(_singleFloors[i]);
			}
		}

		return singleFloors;
	}

	/// <summary>
	/// Out-of-range indices return null instead of throwing.
	/// </summary>
	public SingleFloor getFloor(int floorIndex) {
		if (floorIndex >= 0 && floorIndex < _singleFloors.Count)
			return _singleFloors[floorIndex];
		else
			return null;
	}

	/// <summary>
	/// getFloor returns null for a bad floor number, which this method then dereferences without a
	/// check.
	/// </summary>
	public SingleRoom getRoomIndex(int floorNumber, int index) {
		var floor = getFloor(floorNumber);
		return floor.floorCreator.spawnedRooms[index];
	}

	public SingleFloor firstFloor() {
		return getFloor(0);
	}

	public SingleFloor lastFloor() {
		return getFloor(singleFloors.Count - 1);
	}

	/// <summary>
	/// Returns null rather than a partial range when the window would run past the end; GetRange
	/// gives a new list holding the same floor references.
	/// </summary>
	public List<SingleFloor> getFloors(int start, int count) {
		if (start >= 0 && start + count <= _singleFloors.Count) {
			var singleFloors = _singleFloors.GetRange(start, count);
			return singleFloors;
		} else
			return null;
	}

	/// <summary>
	/// An index of -1 or one at or past the end appends. A floor already in the list is rejected
	/// with false, and no events are raised for it.
	/// </summary>
	public bool addFloor(SingleFloor floor, int atIndex = -1) {
		if (!_singleFloors.Contains(floor)) {
			if (atIndex >= 0 && atIndex < _singleFloors.Count) {
				_singleFloors.Insert(atIndex, floor);
			} else {
				_singleFloors.Add(floor);
			}

			updateTop();
			updateFoundation();

			if (BuildingGeneratorFloorAdded != null)
				BuildingGeneratorFloorAdded(this, floor);

			return true;
		} else {
			return false;
		}
	}

	public bool removeFloor(SingleFloor floor) {
		if (_singleFloors.Remove(floor)) {
			updateTop();
			updateFoundation();

			if (BuildingGeneratorFloorRemoved != null)
				BuildingGeneratorFloorRemoved(this, floor);

			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Forwards with a 0.005 radius, discarding whether an empty-floor collider was hit.
	/// </summary>
	public SingleFloor floorAtWorldPosition(Vector3 pos, float radius = 0.005f, SingleFloor avoid = null) {
		bool hitEmptyFloor;

		return floorAtWorldPosition(pos, out hitEmptyFloor, radius, avoid);
	}

	public SingleFloor floorAtWorldPosition(Vector3 pos,
		out bool hitEmptyFloor,
		float radius = 0.25f,
		SingleFloor avoid = null) {
		// A zero direction and zero distance make this cast an overlap test at pos, limited to
		// floorLayers.
		int numHits = Physics2D.CircleCastNonAlloc(pos, radius, Vector2.zero, _raycastCache, 0.0f, floorLayers.value);

		hitEmptyFloor = false;

		// Returns the first floor-tagged hit that is not avoid. hitEmptyFloor reflects only the
		// hits checked before that return.
		for (int i = 0; i < numHits; ++i) {
			var go = _raycastCache[i].collider.gameObject;

			if (go.CompareTag(floorTag)) {
				var floor = go.GetComponent<SingleFloor>();

				if (floor != avoid) {
					return floor;
				}
			} else if (go.CompareTag(emptyFloorTag)) {
				hitEmptyFloor = true;
			}
		}

		return null;
	}

	public SingleFloor floorUnderWorldPosition(Vector3 pos, SingleFloor avoid = null) {
		var below = pos + Vector3.down*1000.0f;

		int numHits = Physics2D.LinecastNonAlloc(pos, below, _raycastCache, floorLayers.value);

		for (int i = 0; i < numHits; ++i) {
			var go = _raycastCache[i].collider.gameObject;

			if (go.CompareTag(floorTag)) {
				var floor = go.GetComponent<SingleFloor>();

				if (floor != avoid) {
					return floor;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Like floorAtWorldPosition, but it also skips hits with no SingleFloor component.
	/// </summary>
	public SingleFloor floorOtherThanSelfAtWorldPosition(SingleFloor targetFloor, Vector3 pos, float radius = 0.005f) {
		int numHits = Physics2D.CircleCastNonAlloc(pos, radius, Vector2.zero, _raycastCache, 0.0f, floorLayers.value);

		for (int i = 0; i < numHits; ++i) {
			var go = _raycastCache[i].collider.gameObject;

			if (go.CompareTag(floorTag)) {
				var floor = go.GetComponent<SingleFloor>();

				if (floor != null && floor != targetFloor) {
					return floor;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the component of the first room-tagged hit, which may be null if that object has no
	/// SingleRoom.
	/// </summary>
	public SingleRoom roomAtWorldPosition(Vector3 pos, float radius = 0.005f) {
		int numHits = Physics2D.CircleCastNonAlloc(pos, radius, Vector2.zero, _raycastCache, 0.0f, roomLayer.value);

		for (int i = 0; i < numHits; ++i) {
			var go = _raycastCache[i].collider.gameObject;

			if (go.CompareTag(roomTag)) {
				var room = go.GetComponent<SingleRoom>();

				return room;
			}
		}

		return null;
	}

	/// <summary>
	/// Scans upward from floorIndex inclusive; if no utility floor exists at or above it,
	/// floorIndex itself comes back.
	/// </summary>
	public int nextUtilityFloorIndexFromGivenFloor(int floorIndex ) {
		var utilityFloorIndex = floorIndex;
		
		for ( int i = floorIndex ; i < floorCount ; ++i ) {
			if ( singleFloors[i].floorType == BuildingEnums.FloorType.Utility ) {
				utilityFloorIndex = i;
				break;
			}
		}

		return utilityFloorIndex;
	}
	
	/// <summary>
	/// Handler for the tray event. It does nothing at MaxNumFloors. With insertBefore the new floor
	/// takes hitFloor's index, otherwise the next one. The y given here is only a spawn point,
	/// since userAddFloor repositions all floors from the insert index.
	/// </summary>
	private void userAddFloorAt(SingleFloor hitFloor, BuildingEnums.FloorType floorType, bool insertBefore) {
		if (floorCount >= MaxNumFloors)
			return;

		float yForNewFloor = hitFloor.transform.position.y + floorHeight;
		int ourIndex = hitFloor.indexOfFloor;

		if (!insertBefore)
			++ourIndex;

		var posForNewFloor = new Vector3(currentBuildingHeight.x, yForNewFloor, 0.0f);

		var goRoot = Instantiate(FloorPrefab, posForNewFloor, Quaternion.identity) as SingleFloor;
		goRoot.transform.parent = transform;

		goRoot.ActionOnAdded();

		userAddFloor(goRoot, ourIndex, floorType);
	}

	/// <summary>
	/// The order matters. The list insert must come before renumbering, so
	/// shiftFloorNumbers(insertAtIndex + 1) moves the old occupants up by one. Positions are
	/// computed from those new indices. The floor below is also refreshed, because its neighbour
	/// changed.
	/// </summary>
	public void userAddFloor(SingleFloor floor, int insertAtIndex, BuildingEnums.FloorType floorType = BuildingEnums.FloorType.Undefined ) {
		floor.indexOfFloor = insertAtIndex;

		if (floorType != BuildingEnums.FloorType.Undefined)
			floor.createFloor(floorType);

		addFloor(floor, insertAtIndex);
		shiftFloorNumbers(insertAtIndex + 1);
		calculateHeightForFloorStartingAt(insertAtIndex);

		lastFloorTypeAdded = floorType;

		updateFloorsWhenBuildingChanged(Mathf.Max(0, insertAtIndex - 1));

		// Named after renumbering so the name carries the final floor number.
		floor.name = "Prefab SingleFloor(Clone) " + floor.floorNumber;

		if (BuildingGeneratorFloorTypesChanged != null)
			BuildingGeneratorFloorTypesChanged(this);

		// Add floor - audio stuff
		var floorTypeAdded = floorType;

		// An Undefined type falls back to FloorCreation.anticipateFloorType to pick the sound.
		if (floorTypeAdded == BuildingEnums.FloorType.Undefined)
			floorTypeAdded = FloorCreation.anticipateFloorType;

		if (floorTypeAdded == BuildingEnums.FloorType.Office && _addCommercial != null)
			_addCommercial.pulseValue(1f);
		else if (floorTypeAdded == BuildingEnums.FloorType.Residential && _addResidential != null)
			_addResidential.pulseValue(1f);
	}

	public void userRemoveFloor(SingleFloor floor) {
		userRemoveFloor(floor, false);
	}

	/// <summary>
	/// Without the override, a removal is refused when the count equals MinNumFloors. e.g. at 10 of
	/// 10 nothing happens.
	/// </summary>
	public void userRemoveFloor(SingleFloor floor, bool ignoreMinimumCheck) {
		if (!ignoreMinimumCheck && floorCount == MinNumFloors)
			return;

		removeFloor(floor);

		// The removed floor still holds its old index, which is exactly where the floors above it
		// now sit in the list, so renumbering, repositioning and refreshing all start there.
		shiftFloorNumbers(floor.indexOfFloor);
		calculateHeightForFloorStartingAt(floor.indexOfFloor);
		updateFloorsWhenBuildingChanged(floor.indexOfFloor);

		if (BuildingGeneratorFloorTypesChanged != null)
			BuildingGeneratorFloorTypesChanged(this);
	}

	private void SkyscraperDeserializer_LevelDeserializerFinishedGlobal(SkyscraperDeserializer deserializer) {
		// Sort the floors by floor number so the list order matches indexOfFloor
		_singleFloors.Sort((a, b) => a.floorNumber.CompareTo(b.floorNumber));

		// After a load every floor is refreshed from the bottom, and listeners then get the same
		// event as after default generation.
		updateFloorsWhenBuildingChanged(0);

		if (BuildingGeneratorInitialFloorsCreated != null)
			BuildingGeneratorInitialFloorsCreated(this);
	}

	public void updateFloorsWhenBuildingChanged(int startIndex = 0) {
		for (int i = startIndex; i < singleFloors.Count; ++i) {
			singleFloors[i].floorCreator.updateWhenBuildingChanged();

			// Utility floors have their people flag cleared on every rebuild pass.
			if (singleFloors[i].floorType == BuildingEnums.FloorType.Utility) {
				singleFloors[i].peopleAddedToThisFloor = false;
			}
		}
	}

	/// <summary>
	/// Creates the placeholder on first use, scaled to one floor's width and height. Every floor is
	/// then repositioned from index 0 so the gap opens at atIndex.
	/// </summary>
	public void showEmptyFloor(int atIndex) {
		if (_emptyFloor == null) {
			_emptyFloor = Instantiate(EmptyFloorPrefab);
			_emptyFloor.transform.parent = transform;

			_emptyFloor.transform.localScale = new Vector3(floorWidth, floorHeight, 1.0f);
		}

		_emptyFloorAt = atIndex;

		_emptyFloor.SetActive(true);
		calculateHeightForFloorStartingAt(0);
		updateTop();
	}

	/// <summary>
	/// Does nothing when the placeholder was never created or is already hidden; otherwise it
	/// closes the gap.
	/// </summary>
	public void hideEmptyFloor() {
		if (_emptyFloor != null && _emptyFloor.activeSelf) {
			_emptyFloor.SetActive(false);
			calculateHeightForFloorStartingAt(0);
			updateTop();
		}
	}

	/// <summary>
	/// Places each floor at ground + indexOfFloor × floorHeight. Once the loop reaches the
	/// placeholder index, that floor and all after it are raised by one extra floor height. E.g.
	/// with the placeholder at 3 and height 3, floor 2 sits at ground + 6, the placeholder at
	/// ground + 9 and floor 3 at ground + 12.
	/// </summary>
	private void calculateHeightForFloorStartingAt(int startIndex) {
		var emptyHeight = 0.0f;

		for (int i = startIndex; i < _singleFloors.Count && i >= 0; i++) {
			var floor = _singleFloors[i];
			var heightForFloor = ground.transform.position.y + (floor.indexOfFloor)*floorHeight;

			if (i == _emptyFloorAt && _emptyFloor != null && _emptyFloor.activeSelf) {
				_emptyFloor.transform.position = new Vector3(currentBuildingHeight.x, heightForFloor, 0.0f);
				emptyHeight = floorHeight;
			}

			floor.transform.SetPositionY(heightForFloor + emptyHeight);
			floor.transform.SetPositionX(currentBuildingHeight.x);
		}

		// A placeholder at index floorCount sits above the top floor, which the loop never
		// reaches, so it is placed here.
		if (_singleFloors.Count == _emptyFloorAt && _emptyFloor != null && _emptyFloor.activeSelf) {
			var heightForFloor = ground.transform.position.y + (_emptyFloorAt)*floorHeight;

			_emptyFloor.transform.position = new Vector3(currentBuildingHeight.x, heightForFloor, 0.0f);
		}

		if (BuildingGeneratorFloorsMoved != null)
			BuildingGeneratorFloorsMoved(this);
	}

	private void updateTop() {
		if (buildingTop != null) {
			// The top marker moves up one floor height while the placeholder is showing, to leave
			// room for it.
			float emptyHeight = (_emptyFloor != null && _emptyFloor.activeSelf) ? floorHeight : 0.0f;

			buildingTop.position = currentBuildingHeight + Vector3.up*emptyHeight;
			buildingTop.parent = transform;
		}
	}

	private void updateFoundation() {
		if (FoundationPiles != null) {
			// Scale grows linearly with floors above the minimum; e.g. 15 floors with minimum 10
			// and 0.1 growth gives 1.5, and below the minimum it drops under 1.
			float newHeight = 1f + PercentageGrowthFoundationPerFloor*(floorCount - MinNumFloors);

			var scale = FoundationPiles.gameObject.transform.localScale;

			FoundationPiles.transform.localScale = new Vector3(scale.x, newHeight, 0);
		}
	}

	/// <summary>
	/// Makes indexOfFloor equal the list position from startingAtIndex to the top; negative starts
	/// do nothing.
	/// </summary>
	private void shiftFloorNumbers(int startingAtIndex) {
		for (int i = startingAtIndex; i < _singleFloors.Count && i >= 0; i++) {
			_singleFloors[i].indexOfFloor = i;
		}
	}

	public void printOutFloorData() {
	}
}
