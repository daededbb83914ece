/*
 * Lays out the saved miniature skyscrapers in a row beside a new-building button, over a random
 * background strip, and lets them be reordered or deleted. Start caches the camera, builds a
 * weighted background pool and covers the view. A coroutine then places each usable saved building
 * one per frame, widens the pan bounds, adds ground, raises MiniBuildingsDeserialized and extends
 * the background. _moveAndDeleteObjects and _spawnPositions run parallel by slot, and the reorder,
 * delete and save methods keep them, each entry's indices and the stored index in step.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using TouchScript.Gestures.Simple;
using DG.Tweening;
using TouchScript.Gestures;
using Daltevio;

public class MinatureBuildingDeserializer : MonoBehaviour, IAudioVariable {
	//- AUDIO
	private AudioVariableInfo _newSkyscraperAudio;
	private AudioVariableInfo _editSkyscraperAudio;

	//- DELEGATE
	public delegate void MiniBuildingsDeserializedEvent(Bounds bounds, float numBuildingsMultiplier, float highestPointY);

	/// <summary>
	/// Static, so listeners subscribe without a reference; raised only if someone subscribed, with
	/// the widened pan bounds, a building-count multiplier and a world Y above the tallest
	/// building.
	/// </summary>
	public static MiniBuildingsDeserializedEvent MiniBuildingsDeserialized;

	[Serializable]
	public class BackgroundPrefabs {
		public GameObject buildingPrefab;
		/// <summary>
		/// The loop in setRandomBackgroundList puts percent × 10 copies, rounded up, into the
		/// random pool: 0.35 gives j = 0..3, so four copies, and 0 gives none.
		/// </summary>
		[Range(0f, 1f)]
		public float percent;
	}

	//- CONSTANTS
	private const int minNumBuildingCalculatePanBounds = 8;
	private const float worldFloorHeight = 0.3f;
	private const float topHeightBuffer = 2f;

	//- Building prefab instantiation.
	[Header("Building prefab instantiation")]
	public SerializeStateMinatureBuilding buildingPrefab;
	public Transform groundTransform;
	//- Prefab that will create a new building when instantiated.
	[Header("Prefab that will create a new building")]
	public GameObject newBuildingPrefab;

	[Header("Prefabs and game objects to account for more ground being spawned")]
	public GameObject originalGround;
	public GameObject spawnGround;
	
	[Header("Background Prefabs")]
	public BackgroundPrefabs[] backgroundPrefabs;

	[Header("Navigation")]
	public TBLoadScene loadScene;
	public NavigationZoomCamera zoomOnLoad;
	public FadeInOutOnEnable fadeIn;
	public FadeInOutOnEnable fadeOut;

	[Header("Touch Controls")]
	public TBPanZoomController tbPanZoomController;
	public SimplePanGesture simplePanGesture;

	[Header("Trash")]
	public TrashScript trash;

	private Camera _camera;
	private float _currentSpawnLocation;

	//- Spacing (in world units) between each important thing we place in the scene.
	public float spacing = 2.2f;

	/// <summary>
	/// Saved buildings' move/delete components in on-screen order; entry i belongs at
	/// _spawnPositions[i], and the new-building button is in neither list.
	/// </summary>
	List<MoveAndDeleteSkyscrapers> _moveAndDeleteObjects = new List<MoveAndDeleteSkyscrapers>();

	List<GameObject> _randomBackgrounds = new List<GameObject>();
	List<Vector2> _spawnPositions = new List<Vector2>();
	Vector3 _cameraOriginalPosition = Vector3.zero;

	//- Field for keeping track of the skyscraper we create with the most floors [reserved = 10].
	int _tallestBuildingFloorCount = 10;

	public void registerAudioVariables(AudioVariableMasterList master) {
		master.registerAudioVariable("New Skyscraper Audio", ref _newSkyscraperAudio, 0f);
		master.registerAudioVariable("Edit Skyscraper Audio", ref _editSkyscraperAudio, 0f);
	}

	void Awake() {
		fadeIn.gameObject.SetActive(true);
		fadeIn.FadeInOutOnEnableFinished += (FadeInOutOnEnable fader) => {
			fadeIn.gameObject.SetActive(false);
		};
	}

	// Use this for initialization
	void Start() {
		_camera = Camera.main;
		_cameraOriginalPosition = _camera.transform.position;
		setRandomBackgroundList();
		spawnBackground(true);
		startPositioning();
	}

	void setRandomBackgroundList () {
		for (int i = 0; i < backgroundPrefabs.Length; i++) {
			for (int j = 0; j < backgroundPrefabs[i].percent * 10; j++) {
				_randomBackgrounds.Add(backgroundPrefabs[i].buildingPrefab);
			}
		}
	}

	void spawnBackground (bool onStart = false) {
		float finalLocation = 0f;

		if(onStart) {
			// The first pass covers the camera view plus 3 units each side: camera x 0, size 5 and
			// aspect 1.6 give -8..8, padded to -11..11.
			float xMinBounds = (_camera.transform.position.x - _camera.orthographicSize * _camera.aspect);
			finalLocation = (_camera.transform.position.x + _camera.orthographicSize * _camera.aspect);

			xMinBounds -= 3f;
			finalLocation += 3f;

			_currentSpawnLocation = xMinBounds;
		}
		else {
			// Later passes resume where the cursor stopped and run to 3 units past the pan bounds'
			// right edge, e.g. center 2.8 and size 21.6 give 16.6.
			finalLocation += 3f + tbPanZoomController.bounds.size.x / 2 + tbPanZoomController.bounds.center.x;
		}

		while(_currentSpawnLocation <= finalLocation && _randomBackgrounds.Count != 0) {
			int random = UnityEngine.Random.Range(0, _randomBackgrounds.Count);
			GameObject newBackground = Instantiate(_randomBackgrounds[random], Vector3.zero, Quaternion.identity) as GameObject;
			var bunds = TBMeasuring.worldBoundsOfRenderers(newBackground);
			newBackground.transform.parent = transform;
			var parallax = newBackground.GetComponent<TBParallax>();
			if (parallax != null) {
				parallax.inRelationTo = _camera.transform;
				parallax.ratio = new Vector2(0.6f, 1f);
			}

			// Each piece is centred half its width past the cursor, half its height above the
			// ground, then the cursor moves the other half: cursor -11 and width 4 give centre -9,
			// cursor -7.
			_currentSpawnLocation += bunds.size.x / 2;
			float yPosition = bunds.size.y / 2 + groundTransform.position.y;
			Vector3 spawnPos = new Vector3(_currentSpawnLocation, yPosition, 0);
			newBackground.transform.position = spawnPos;
			_currentSpawnLocation += bunds.size.x / 2;
		}
	}

	public void startPositioning() {
		StartCoroutine(spawnAndPositionBuildings());
	}

	/// <summary>
	/// Removes the entry and the last spawn slot, since one building fewer needs one slot fewer;
	/// each later building slides one slot left, takes i as its list index and lowers
	/// serializeIndex by one to follow the removed record. Deleting index 1 of 4 moves entries 2
	/// and 3 into slots 1 and 2.
	/// </summary>
	public void clearGameObjects(int index) {
		Destroy(_moveAndDeleteObjects[index]);

		_moveAndDeleteObjects.RemoveAt(index);
		_spawnPositions.RemoveAt(_spawnPositions.Count - 1);

		_camera.transform.DOMove(_cameraOriginalPosition, 0.5f);

		for (int i = index; i < _moveAndDeleteObjects.Count; i++) {
			_moveAndDeleteObjects[i].gameObject.transform.DOMove(_spawnPositions[i], 0.5f);
			_moveAndDeleteObjects[i].gameObjectIndex = i;
			_moveAndDeleteObjects[i].parentOriginalPosition = _spawnPositions[i];
			_moveAndDeleteObjects[i].serializeIndex -= 1;
		}
	}

	/// <summary>
	/// Moves the dragged entry to moveToIndex, clamped into the list, shifting the entries between
	/// one slot toward the vacated place; 1 to 3 tweens entries 2 and 3 into slots 1 and 2. The
	/// dragged entry is not tweened here, only given its new slot's position and index.
	/// </summary>
	public void rearrangeBuildingsOnPan(int gameObjectIndex, int moveToIndex) {
		if (moveToIndex >= _moveAndDeleteObjects.Count) {
			moveToIndex = _moveAndDeleteObjects.Count - 1;
		}
		else if (moveToIndex < 0) {
			moveToIndex = 0;
		}

		_moveAndDeleteObjects[gameObjectIndex].parentOriginalPosition = _moveAndDeleteObjects[moveToIndex].parentOriginalPosition;
		_moveAndDeleteObjects[gameObjectIndex].gameObjectIndex = moveToIndex;

		if (gameObjectIndex < moveToIndex) {
			for (int i = gameObjectIndex + 1; i <= moveToIndex; i++) {
				_moveAndDeleteObjects[i].gameObject.transform.DOMove(_spawnPositions[i - 1], 0.25f).SetEase(Ease.Linear);
				_moveAndDeleteObjects[i].gameObjectIndex = i - 1;
				_moveAndDeleteObjects[i].serializeIndex = i - 1;
				_moveAndDeleteObjects[i].parentOriginalPosition = _spawnPositions[i - 1];
			}
		}
		else if (gameObjectIndex > moveToIndex) {
			for (int i = gameObjectIndex - 1; i >= moveToIndex; i--) {
				_moveAndDeleteObjects[i].gameObject.transform.DOMove(_spawnPositions[i + 1], 0.25f).SetEase(Ease.Linear);
				_moveAndDeleteObjects[i].gameObjectIndex = i + 1;
				_moveAndDeleteObjects[i].serializeIndex = i + 1;
				_moveAndDeleteObjects[i].parentOriginalPosition = _spawnPositions[i + 1];
			}
		}

		// The list is reordered last because the loops above index the old order.
		MoveAndDeleteSkyscrapers saveObject = _moveAndDeleteObjects[gameObjectIndex];
		_moveAndDeleteObjects.RemoveAt(gameObjectIndex);
		_moveAndDeleteObjects.Insert(moveToIndex, saveObject);
	}

	/// <summary>
	/// Moves the stored record from serializeIndex to gameObjectIndex in SkyscraperBuildingIndex
	/// and saves, then aligns the entry's serializeIndex and bounces it into its slot.
	/// </summary>
	public void serializeNewPosition (int serializeIndex, int gameObjectIndex) {
		var record = SkyscraperBuildingIndex.fileRecordAtIndex(serializeIndex);

		SkyscraperBuildingIndex.removeRecordAtIndex(serializeIndex, false);
		SkyscraperBuildingIndex.addGame(record, gameObjectIndex);
		SkyscraperBuildingIndex.save();

		_moveAndDeleteObjects[gameObjectIndex].serializeIndex = gameObjectIndex;
		_moveAndDeleteObjects[gameObjectIndex].gameObject.transform.DOMove(_spawnPositions[gameObjectIndex], 0.5f).SetEase(Ease.OutBounce, 2f);
	}

	IEnumerator spawnAndPositionBuildings()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		Camera camera = Camera.main;

		// First slot X: view left edge plus half a spacing plus 0.5, e.g. -8 + 1.1 + 0.5 = -6.4.
		float left = (camera.transform.position.x - camera.orthographicSize * camera.aspect) + spacing / 2f;
		left += 0.5f;
		float cameraWidth = camera.orthographicSize * camera.aspect;

		GameObject addNewBuilding = Instantiate(newBuildingPrefab);

		initBuildingInstance(addNewBuilding, string.Empty);

		// With no saved records the button sits alone at x = 0; otherwise it takes the first slot
		// and building n sits at left + (n + 1) × spacing, e.g. -4.2 for n = 0.
		if (SkyscraperBuildingIndex.gameCount <= 0) {
			addNewBuilding.transform.position = new Vector3(0, groundTransform.position.y, 0);
		}
		else {
			addNewBuilding.transform.position = new Vector3(left, groundTransform.position.y, 0);

			for (int i = 0; i < SkyscraperBuildingIndex.gameCount; ++i) {
				var record = SkyscraperBuildingIndex.fileRecordAtIndex(i);
				// Missing or read-only files are skipped; listIndex counts only placed buildings
				// so slots have no gaps, while serializeIndex keeps the record position i.
				if (SkyscraperDeserializer.fileExists(record.buildingIdentifier) && !SkyscraperDeserializer.fileIsReadOnly(record.buildingIdentifier)) {
					var building = Instantiate(buildingPrefab);
					building.transform.parent = gameObject.transform;

					initBuildingInstance(building.gameObject, record.buildingIdentifier);
					//Adds MoveAndDeleteSkyscraper that is attached to the buttons for each skyscrapers
					int listIndex = _moveAndDeleteObjects.Count;
					setupMoveAndDelete(building.gameObject, listIndex);
					_moveAndDeleteObjects[listIndex].serializeIndex = i;

					Vector3 pos = new Vector3(left + (listIndex + 1) * spacing, groundTransform.position.y, 0);
					building.transform.position = pos;
					_spawnPositions.Add(pos);

					readBuildingMetaInfo(building, record.buildingIdentifier);

					if (building.serializeObject.floorCount > _tallestBuildingFloorCount) {
						_tallestBuildingFloorCount = building.serializeObject.floorCount;
					}
					yield return waitFrame;
				}
			}
		}

		int numBuildingsBuilt = SkyscraperBuildingIndex.gameCount;
		int numBuildingsForCalculation = Mathf.Max(numBuildingsBuilt, minNumBuildingCalculatePanBounds);
		int buffer = 2;

		// Half-width is n × spacing / 2 + 2 with n at least 8, and the center is that minus the
		// half view width, not below 0: 10.8 and 2.8 for eight.
		tbPanZoomController.bounds.extents = new Vector3(numBuildingsForCalculation * spacing / 2 + buffer, tbPanZoomController.bounds.extents.y, tbPanZoomController.bounds.extents.z);
		float newCenter = tbPanZoomController.bounds.extents.x - cameraWidth;
		tbPanZoomController.bounds.center = new Vector3(newCenter < 0 ? 0f : newCenter, tbPanZoomController.bounds.center.y, tbPanZoomController.bounds.center.z);

		//Checks to see if more ground is needed once we move the camera
		int numberOfGroundsToAdd = (int)(tbPanZoomController.bounds.extents.x / 18);
		if (numberOfGroundsToAdd > 0) {
			if (originalGround != null && spawnGround != null) {
				for (int i = 1; i <= numberOfGroundsToAdd; i++) {
					Vector3 spawnPosition = new Vector3(i * 60, originalGround.transform.position.y, originalGround.transform.position.z);
					GameObject spawnedObject = (Instantiate(spawnGround, spawnPosition, Quaternion.identity)) as GameObject;
					spawnedObject.transform.parent = originalGround.transform;
				}
			}
		}

		if (MiniBuildingsDeserialized != null) {
			// Twelve records give multiplier 1.5; top Y is ground Y + 2 + floors × 0.3, so 10
			// floors give ground Y + 5.
			float multiplier = numBuildingsForCalculation / (float)minNumBuildingCalculatePanBounds;
			_tallestBuildingFloorCount = Mathf.Max(minNumBuildingCalculatePanBounds + 2, _tallestBuildingFloorCount);
			float highestBuildingY = originalGround.transform.position.y + topHeightBuffer + _tallestBuildingFloorCount * worldFloorHeight;
			MiniBuildingsDeserialized(tbPanZoomController.bounds, multiplier, highestBuildingY);
		}

		// Must follow the bounds update, since this pass reads them to extend the strip to the new
		// right edge.
		spawnBackground();
	}

	/// <summary>
	/// Hooks the building's tap button, where an empty identifier means the new-building button.
	/// Taps do nothing once loadScene is already used, or for a building whose file is gone;
	/// otherwise they prepare navigation, pulse audio, log analytics, fade out, zoom toward the
	/// button and load.
	/// </summary>
	void initBuildingInstance(GameObject building, string buildingIdentifier) {
		var button = building.GetComponentInChildren<TapButtonAction>();
		button.tapEvent.AddListener(delegate
			{
				trash.enabled = false;

				var isEmperty = buildingIdentifier == string.Empty;

				if (!loadScene.alreadyUsed) {
					if (isEmperty || SkyscraperDeserializer.fileExists(buildingIdentifier)) {
						NavigationState.prepareToLoad(buildingIdentifier, false);

						if (isEmperty) {
							if (_newSkyscraperAudio != null) {
								_newSkyscraperAudio.pulseValue();
							}

							//AMPLITUDE
							Dictionary<string, object> eventValues = new Dictionary<string, object>();
							eventValues.Add("Total Buildings Ever", SkyscraperBuildingIndex.gameCount + 1);
							Amplitude.Instance.logEvent("Add New Building", eventValues);
						}
						else {
							if (_editSkyscraperAudio != null) {
								_editSkyscraperAudio.pulseValue();
							}

							//AMPLITUDE
							Amplitude.Instance.logEvent("Select Building");
						}

						fadeOut.gameObject.SetActive(true);
						zoomOnLoad.useWorldPosition = true;
						zoomOnLoad.worldPosition = button.transform.position;

						zoomOnLoad.delay = .15f;
						zoomOnLoad.zoom();

						loadScene.load();
					}
				}
			});
	}

	/// <summary>
	/// Reads the building's meta JSON and applies it to the building and any skyline component;
	/// without a file it returns false and the prefab's values, floorCount included, stay.
	/// </summary>
	private bool readBuildingMetaInfo(SerializeStateMinatureBuilding buildingMetaInfo, string serializerIdentifier) {
		var filename = SkyscraperBuildingIndex.formatMetaInfoFilenameFromId(serializerIdentifier);
		var filepath = Path.Combine(SkyscraperBuildingIndex.metaInfoFolder(), filename);
		if (File.Exists(filepath)) {
			StreamReader reader = new StreamReader(filepath);
			string json = reader.ReadToEnd();
			reader.Close();

			var jsonObject = new JSONObject(json, false);
			buildingMetaInfo.deserialize(jsonObject);

			var topsSkyline = buildingMetaInfo.GetComponent<DeserializeStateTopsBuildingSkyline>();
			if (topsSkyline) {
				topsSkyline.deserialize(jsonObject);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Gives the move/delete component this controller, spacing and the list index, then appends
	/// it; the caller replaces serializeIndex with the record index. The friendly pan lets both
	/// pans be recognised together.
	/// </summary>
	private void setupMoveAndDelete(GameObject building, int index) {
		var moveObject = building.GetComponentInChildren<MoveAndDeleteSkyscrapers>();
		moveObject.spacing = spacing;
		moveObject.serializeIndex = index;
		moveObject.gameObjectIndex = index;
		moveObject.minatureBuildingDeserializer = this;
		_moveAndDeleteObjects.Add(moveObject);

		var simplePan = building.GetComponentInChildren<SimplePanGesture>();
		simplePan.AddFriendlyGesture(simplePanGesture);
	}
}
