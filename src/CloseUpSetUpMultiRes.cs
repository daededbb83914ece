/*
 * Places the camera and sets its orthographic size once in Awake, choosing one of three position
 * and size pairs by the screen's width-to-height ratio.
 */
using UnityEngine;

public class CloseUpSetUpMultiRes : MonoBehaviour
{
	// This applies the corect camera ortho size and position for the CloseUp Panning around 
	public Camera TargetCamera;
	public Vector2 Position16_9;
	public Vector2 Position3_2;
	public Vector2 Position4_3;

	
	// Insert the camera-orthographic-size here
	public float TargetCameraSize16_9;
	public float TargetCameraSize3_2;
	public float TargetCameraSize4_3;

	float _prevRatio;
	
	
	 
	public void Awake()
	{
		RecalculateCameraSizeAndPos();
	}

	void RecalculateCameraSizeAndPos(){
		float width = Screen.width;
		float height = Screen.height;
		float ratio = width / height;

		// 1080x1920 gives 0.5625 and picks the 16_9 values; 640x960 gives about 0.667 and picks
		// 3_2; 1536x2048 gives 0.75 and falls to 4_3.
		if (ratio < .57f) {
			// The current position goes through SetXY with the chosen Vector2.
			TargetCamera.transform.position = TargetCamera.transform.position.SetXY (Position16_9);
			TargetCamera.orthographicSize = TargetCameraSize16_9;
		} else if (ratio < .7f) {
			TargetCamera.transform.position = TargetCamera.transform.position.SetXY (Position3_2);
			TargetCamera.orthographicSize = TargetCameraSize3_2;
		} else {
			TargetCamera.transform.position = TargetCamera.transform.position.SetXY (Position4_3);
			TargetCamera.orthographicSize = TargetCameraSize4_3;
		}

		_prevRatio = (float)Screen.width / (float)Screen.height;
	}
}
