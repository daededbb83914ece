/*
 * Each frame compares the camera's orthographic size to twice the controller's minimum, showing
 * the close-up loop and hiding wide-view controls at or below it, and reversing above it.
 */
using UnityEngine;

public class EnableCloseUps : MonoBehaviour
{

	private const float MultiplierMinOrthoSize = 2;
	public TBPanZoomController Controller;
	public Camera TargetCamera;
	public GameObject CloseUpLoop;
	public GameObject WideviewControls;
	private float minZoomOrtho;
	private bool hasReachedMax;
	 
	public void Awake()
	{
		if (Controller != null) {
			minZoomOrtho = Controller.minimumOrthoSize;
			// A minimum of 3 gives a threshold of 6; without a Controller it stays 0.
			minZoomOrtho *= MultiplierMinOrthoSize;
		}
	}
	
	public void Update()
	{
		
		// Whenever the Camera reaches the Max Zoom Position, the CloseUp-Button shows up!
		if(TargetCamera.orthographicSize <= minZoomOrtho)
		{
			// Toggling only when the state differs avoids calling SetActive every frame.
			if(!CloseUpLoop.activeSelf)
			{
				if(CloseUpLoop != null){
					CloseUpLoop.SetActive(true);
				}
				WideviewControls.SetActive(false);
			}
		}
		
		else
		{
			if(CloseUpLoop.activeSelf)
			{		
				CloseUpLoop.SetActive(false);
				WideviewControls.SetActive(true);
				
			}
		}
	}
}
