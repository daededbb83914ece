/*
 * Keeps the pan/zoom controller's vertical bounds fitted to the building. Any floor added or
 * removed, or the navigation controller reporting floors finished, recomputes the lower bound from
 * ground level, the upper bound from the top floor, and the maximum orthographic size from a
 * curve.
 */
using UnityEngine;

public class DefineBuildingPanZoomBounds : MonoBehaviour {

	/// <summary>
	/// Source range handed to Remap before the curve is evaluated.
	/// </summary>
	private const float maxPanBoundsY=50;
	private const float minPanBoundsY=10;
	private const float extraHeightAboveBuilding=20;

	public TBPanZoomController panZoomController;
	public NavigationController navigationController;

	[Header("max depth of piles below ground + a little extra")]
	public float offsetBelowGroundVisible;
	[Header("extra room above the very top of spires")]
	public float offsetAboveHighestPointOnSpireTop;

	public RangeCurve maxOrthoSizeCurvePerPanBoundMax;

	public void OnEnable(){
		BuildingGenerator.BuildingGeneratorFloorAdded += new BuildingGenerator.BuildingGeneratorFloorAddedEvent (FloorChanged);
		BuildingGenerator.BuildingGeneratorFloorRemoved += new BuildingGenerator.BuildingGeneratorFloorAddedEvent (FloorChanged);
		if (navigationController != null) {
			navigationController.BuildingFloorsFinishedGenerating += new NavigationController.NavigationControllerEvent (NavigationController_BuildingFloorsFinishedGenerating);
		}
	}

	void NavigationController_BuildingFloorsFinishedGenerating (NavigationController navigationController){
		updatePanZoom ();
	}

	public void OnDisable(){
		// Static events must be released here, or they keep calling this component after it is
		// disabled.
		BuildingGenerator.BuildingGeneratorFloorAdded -= new BuildingGenerator.BuildingGeneratorFloorAddedEvent (FloorChanged);
		BuildingGenerator.BuildingGeneratorFloorRemoved -= new BuildingGenerator.BuildingGeneratorFloorAddedEvent (FloorChanged);
		if (navigationController != null) {
			navigationController.BuildingFloorsFinishedGenerating -= new NavigationController.NavigationControllerEvent (NavigationController_BuildingFloorsFinishedGenerating);
		}
	}

	void FloorChanged (BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
		updatePanZoom ();
	}		

	void updatePanZoom(GameObject currentTop=null){
		
		// Bounds is a struct, so this copy keeps the old x values while the controller's bounds
		// are rewritten.
		Bounds bounds = panZoomController.bounds;

		float newMin = (BuildingGenerator.sharedInstance.GroundLevel.y-offsetBelowGroundVisible);
		// Setting min keeps max unchanged; with ground y 0 and offset 5, min.y becomes -5 and z 0.
		panZoomController.bounds.min = new Vector3 (bounds.min.x,newMin,0); 

		float newMax = BuildingGenerator.sharedInstance.TopFloorWorldPositionY + extraHeightAboveBuilding;
		// With the top floor at y 40, max.y becomes 60.
		panZoomController.bounds.max = new Vector3 (bounds.max.x,newMax,0);

		// Reads the just-written max.y, so the zoom limit follows the new building height.
		float ortho = maxOrthoSize(panZoomController.bounds.max.y);
		panZoomController.maximumOrthoSize = ortho;
	}

	float maxOrthoSize(float panBoundsMaxY){
		// Remap gets source range 10 to 50 and target 0 to 1.
		float x = panBoundsMaxY.Remap (minPanBoundsY, maxPanBoundsY, 0, 1);
		float ortho = maxOrthoSizeCurvePerPanBoundMax.Evaluate (x);

		return ortho;
	}
}
