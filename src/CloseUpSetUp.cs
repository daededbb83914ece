using UnityEngine;

public class CloseUpSetUp : MonoBehaviour
{
	// This applies the corect camera ortho size and position for the CloseUp Panning around 
	public Camera TargetCamera;
	public Transform TargetCameraPosition;
	
	// Insert the camera-orthographic-size here
	[Range(1,10)][Header("Ortho Size for this CloseUp")]
	public float TargetCameraSize;
	
	// Store the Target Postion here
	private Vector3 targetPos;
	
	
	public void Start()
	{
		targetPos = new Vector3(TargetCameraPosition.transform.position.x,TargetCameraPosition.transform.position.y,TargetCamera.transform.position.z);	// Estabilshes the Target Position
		
		TargetCamera.transform.position = targetPos;			 // Sets the Camera Position
		TargetCamera.orthographicSize = TargetCameraSize;		// Sets the Size of the Camera
	}
}
