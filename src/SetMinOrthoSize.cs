/*
 * At start, sets the pan-zoom controller's minimum orthographic size so the view cannot zoom in
 * past the building's width plus a side buffer.
 */
using UnityEngine;

public class SetMinOrthoSize : MonoBehaviour
{
    float _minWidthOfScreenToZoomTo;
    TBPanZoomController _tbPanZoomController;
    public float sideBufferWidth = .25f;

	// Use this for initialization
	void Start () {
        if (_tbPanZoomController == null)
	    {
	        _tbPanZoomController = GetComponent<TBPanZoomController>();
	    }

        _minWidthOfScreenToZoomTo = BuildingGenerator.buildingExtents.size.x / 
            BuildingGenerator.sharedInstance.transform.localScale.x + sideBufferWidth;
        
        // Orthographic size is half the visible height, and height is width times Screen.height /
        // Screen.width: a 4.25 width on a 1080 by 1920 screen gives about 3.78.
        _tbPanZoomController.minimumOrthoSize = _minWidthOfScreenToZoomTo * Screen.height / Screen.width * 0.5f;
    }
}
