/*
 * Shows one level-of-detail object at a time according to zoom. Awake sorts the units by
 * minZoomLevelToEnable and gives each a maxZoomLevel equal to the next unit's minimum, or 1 for
 * the last unit, so the bands touch end to end. manageLOD runs in OnEnable, in Start and on every
 * LODChanged event. It turns LevelOfDetailManager's normalized camera size into a zoom level,
 * finds the matching band, enables that unit and disables all others.
 */
using System;
using UnityEngine;

public class LevelOfDetailObserver : MonoBehaviour {

	[Serializable]
	public class LODUnit {
		public UnityEngine.Object LODObject;
		[Header("0 is most zoom out. 1 is most zoomed in")]
		[Range(0f,1f)]
		public float minZoomLevelToEnable;
		/// <summary>
		/// Filled by initializaThresholdBands in Awake, so any value set here is overwritten.
		/// </summary>
		[HideInInspector]
		public float maxZoomLevel;
		[Header("Disable renderers and keep the object active (to preserve the animation state)")]
		public bool disableRenderersOnly = false;
		[Header("ChildRenderers only used if disableRenderersOnly is set. Find them using button below")]
		public MeshRenderer[] childRenderers;

	}

	public LODUnit[] levelOfDetailsObjects;
	public Vector2 textSpawnPosition;

	[ReadOnly]
	public float currentZoomLevel;

	private void Awake() {
		initializaThresholdBands();
	}

	private void Start() {
		manageLOD(LevelOfDetailManager.currentNormalizedCamSize);
	}

	void initializaThresholdBands () {
		Array.Sort(levelOfDetailsObjects, delegate (LODUnit x, LODUnit y)
       	{
			float xFloat = x.minZoomLevelToEnable;
			float yFloat = y.minZoomLevelToEnable;
       	    return xFloat.CompareTo(yFloat);
       	});

		// Example: sorted minimums 0, 0.4 and 0.7 give the bands 0..0.4, 0.4..0.7 and 0.7..1.
		for (int i = 0; i< levelOfDetailsObjects.Length; i++) {
			float temp = 1f;
			if (i < levelOfDetailsObjects.Length - 1) {
				temp = levelOfDetailsObjects [i + 1].minZoomLevelToEnable;
			} else {
				temp = 1f;
			}
			levelOfDetailsObjects[i].maxZoomLevel = temp;
		}
	}

	#region Event Registration
	private void OnEnable() {
		LevelOfDetailManager.LODChanged += LevelOfDetailManager_LODChanged;
		// On the first enable this runs before Start, so Start's call repeats the same result.
		manageLOD(LevelOfDetailManager.currentNormalizedCamSize);
	}

	private void OnDisable() {
		LevelOfDetailManager.LODChanged -= LevelOfDetailManager_LODChanged;
	}

	private void LevelOfDetailManager_LODChanged(float normalizedCameraSize) {
		manageLOD(normalizedCameraSize);
	}

	#endregion

	void manageLOD(float normalizedCamSize) {
		// A normalized camera size of 0.25 gives a zoom level of 0.75, so a smaller camera size
		// means more zoomed in.
		float currentThreshold = 1f -normalizedCamSize;
		currentThreshold = Mathf.Clamp01 (currentThreshold);
		currentZoomLevel = currentThreshold;
		int activeIndex = -1;

		//find which band we should be in
		for (int i=0; i<levelOfDetailsObjects.Length; i++) {
			// Neighbouring bands share their edge values, and the loop keeps the last match, so a
			// zoom of exactly 0.4 selects the higher band. A zoom below the lowest minimum matches
			// no band, and every unit is disabled.
			if (currentThreshold <= levelOfDetailsObjects[i].maxZoomLevel && currentThreshold >= levelOfDetailsObjects[i].minZoomLevelToEnable) {
				activeIndex = i;
			}
		}

		//toggle
		for (int i=0; i<levelOfDetailsObjects.Length; i++) {
			UnityEngine.Object obj = levelOfDetailsObjects [i].LODObject;
			bool toActivate = i == activeIndex ? true : false;

			if (obj != null) {
				// Only GameObjects and Behaviours are toggled; a unit holding any other Object
				// type is left unchanged.
				if (obj is GameObject) {

					// In this mode the GameObject stays active and only the listed childRenderers
					// switch, so childRenderers must be assigned.
					if (levelOfDetailsObjects [i].disableRenderersOnly) {
						for (int j=0; j<levelOfDetailsObjects[i].childRenderers.Length; j++) {
							levelOfDetailsObjects [i].childRenderers [j].enabled = toActivate;
						}
					} else {
						((GameObject)obj).SetActive (toActivate);
					}

				} else if (obj is Behaviour) {
					((Behaviour)obj).enabled = toActivate;
				}
			}
		}

	}

	void OnDrawGizmos() {
		Gizmos.color = Color.green;
		// Marks textSpawnPosition, taken in this object's local space, as a small green sphere in
		// the editor.
		Gizmos.DrawSphere (transform.TransformPoint (textSpawnPosition), 0.01f);
	}
}
