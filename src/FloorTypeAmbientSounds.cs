/*
 * Switches audio mixer snapshots to follow the camera. A level-of-detail change picks zoom and
 * traffic snapshots from the normalized camera size. A pan or zoom picks a commercial snapshot
 * from the share of on-screen floors that are offices rather than residences. Each choice scales a
 * 0 to 1 value by the list length and clamps it to the last index. A transition is started only
 * when the chosen snapshot differs from the one stored for that list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class FloorTypeAmbientSounds : MonoBehaviour
{
	public TBPanZoomController panZoomController;
	AudioMixerSnapshot _currentCommercialShapshot;
	public List<AudioMixerSnapshot> commercialSnapshots = new List<AudioMixerSnapshot>();

	AudioMixerSnapshot _currentZoomShapshot;
	public List<AudioMixerSnapshot> zoomSnapshots = new List<AudioMixerSnapshot>();

	AudioMixerSnapshot _currentTrafficShapshot;
	public List<AudioMixerSnapshot> trafficSnapshots = new List<AudioMixerSnapshot>();

	public float snapShotTransitionDuration = 0.5f;

	private void OnEnable ()
	{
		LevelOfDetailManager.LODChanged += LevelOfDetailManager_LODChanged;
		TBPanZoomController.ControllerZoomed += TBPanZoomController_ControllerZoomed;
		TBPanZoomController.ControllerPanned += TBPanZoomController_ControllerPanned;
	}

	private void OnDisable ()
	{
		LevelOfDetailManager.LODChanged -= LevelOfDetailManager_LODChanged;
		TBPanZoomController.ControllerZoomed -= TBPanZoomController_ControllerZoomed;
		TBPanZoomController.ControllerPanned -= TBPanZoomController_ControllerPanned;
	}

	void LevelOfDetailManager_LODChanged (float normalizedCameraSize)
	{
		updateZoomAudio(normalizedCameraSize);
		updateTrafficAudio(normalizedCameraSize);
	}

	void TBPanZoomController_ControllerZoomed (TBPanZoomController controller)
	{
		updateCommercialAudio();
	}

	void TBPanZoomController_ControllerPanned (TBPanZoomController controller)
	{
		updateCommercialAudio();
	}

	void updateZoomAudio (float normalizedCameraSize)
	{
		int snapShotCount = zoomSnapshots.Count;

		// With 4 snapshots, a size of 0.6 gives 2.4, which floors to index 2. A size of 1 gives
		// min(4, 3), so index 3. The list must not be empty, because a count of 0 yields index -1.
		int normalizedCameraSnapshotIndex = Mathf.FloorToInt(Mathf.Min(normalizedCameraSize * snapShotCount, snapShotCount - 1));

		AudioMixerSnapshot snapShot = zoomSnapshots[normalizedCameraSnapshotIndex];

		// Skipping an unchanged snapshot avoids restarting the same transition on every event.
		if (snapShot != _currentZoomShapshot) {
			_currentZoomShapshot = snapShot;
			_currentZoomShapshot.TransitionTo(snapShotTransitionDuration);
		}
	}

	void updateTrafficAudio (float normalizedCameraSize)
	{
		int snapShotCount = trafficSnapshots.Count;

		int normalizedCameraSnapshotIndex = Mathf.FloorToInt(Mathf.Min(normalizedCameraSize * snapShotCount, snapShotCount - 1));

		AudioMixerSnapshot snapShot = trafficSnapshots[normalizedCameraSnapshotIndex];

		// Same selection and change check as updateZoomAudio, applied to the traffic list.
		if (snapShot != _currentTrafficShapshot) {
			_currentTrafficShapshot = snapShot;
			_currentTrafficShapshot.TransitionTo(snapShotTransitionDuration);
		}
	}

	void updateCommercialAudio ()
	{
		// Floors come from the shared generator, and indexes that return null are skipped below.
		int totalFloors = BuildingGenerator.sharedInstance.floorCount;

		// Determine which floors are on screen. floors that aren't on screen won't attribute to the ambient sound count.
		Bounds cameraBounds = panZoomController.calculateCameraBounds();
		float cameraBoundsMaxY = cameraBounds.max.y;
		float cameraBoundsMinY = cameraBounds.min.y;


		int residentialFloors = 0;
		int commercialFloors = 0;
		for (int floor = 0; floor < totalFloors; floor++) {
			SingleFloor buildingFloor = BuildingGenerator.sharedInstance.getFloor(floor);

			if (buildingFloor != null) {
				// Check if the floor is on screen. If it is, count it.
				float floorPosY = buildingFloor.transform.position.y;
				// Both comparisons are strict, so a floor whose transform sits exactly on a camera
				// edge is not counted.
				if (floorPosY < cameraBoundsMaxY && floorPosY > cameraBoundsMinY) {

					// Floors of any other type are left out of both counts and therefore out of
					// the ratio's denominator.
					if (buildingFloor.floorType == BuildingEnums.FloorType.Office) {
						commercialFloors++;
					} 
					else if (buildingFloor.floorType == BuildingEnums.FloorType.Residential) {
						residentialFloors++;
					}
				}
			}		
		}

		float normalizedCommercialFloors = 0.0f;
		float residentialAndCommercialFloors = residentialFloors + commercialFloors;
		// When no office or residential floor is on screen, the ratio stays 0 and the first
		// commercial snapshot is chosen.
		if (residentialAndCommercialFloors != 0.0f) {
			normalizedCommercialFloors = commercialFloors / residentialAndCommercialFloors;
		}

		int commercialSnapShotCount = commercialSnapshots.Count;

		// With 3 offices and 1 residence on screen and 3 snapshots, the ratio is 0.75, which
		// scales to 2.25 and floors to index 2.
		int normalizedCommercialFloorsIndex = Mathf.FloorToInt(Mathf.Min(normalizedCommercialFloors * commercialSnapShotCount, commercialSnapShotCount-1));

		AudioMixerSnapshot snapShot = commercialSnapshots[normalizedCommercialFloorsIndex];

		if (snapShot != _currentCommercialShapshot) {
			_currentCommercialShapshot = snapShot;
			_currentCommercialShapshot.TransitionTo(snapShotTransitionDuration);
		}
	}
}
