/*
 * Shows exactly one of small, mid and large based on camera orthographic size. It decides first in
 * Awake from the main camera, then again whenever TBCameraChangeNotifier reports a camera change
 * while enabled.
 */
using UnityEngine;

public class Test_LevelOfDetail : MonoBehaviour {

	public GameObject small, mid, large;
	public float camSizeSmall = 15f, camSizeMid = 10f;


	public void Awake() {
		float camSize = Camera.main.orthographicSize;
		manageVisuals (camSize);
	}

	#region Event Registration
	public void OnEnable() {
		TBCameraChangeNotifier.CameraChangedGlobal += TBCameraChangeNotifier_CameraChangedGlobal;
	}

	public void OnDisable() {
		TBCameraChangeNotifier.CameraChangedGlobal -= TBCameraChangeNotifier_CameraChangedGlobal;
	}

	void TBCameraChangeNotifier_CameraChangedGlobal (TBCameraChangeNotifier notifier)
	{
		float camSize = notifier.onCamera.orthographicSize;
		manageVisuals (camSize);
	}
	#endregion

	void manageVisuals(float camSize) {
		// With the defaults 15 and 10: size 20 shows small, 15 or 12 shows mid, and 10 or below
		// shows large.
		if (camSize > camSizeSmall) {
			small.SetActive (true);
			mid.SetActive (false);
			large.SetActive (false);
		} else if (camSize > camSizeMid && camSize <= camSizeSmall) {
			small.SetActive (false);
			mid.SetActive (true);
			large.SetActive (false);
		} else {
			small.SetActive (false);
			mid.SetActive (false);
			large.SetActive (true);
		}
	}
}
