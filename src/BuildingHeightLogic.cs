/*
 * Keeps the HeightMarker on the same object sized to the building. Floor moves and the navigation
 * controller's floors-finished signal both go through one method that sets marker and pole height
 * and recalculates. Camera level-of-detail changes flip the marker side. Handlers are attached
 * only while the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(HeightMarker))]
public class BuildingHeightLogic : MonoBehaviour 
{
    public NavigationController navigationController = null;
    public float extraHeightOnPole = 0.5f;
    public float switchSidesAtLOD = 0.5f;


    HeightMarker _heightMarker = null;

    void Awake(){
        _heightMarker = GetComponent<HeightMarker>();
    }

    void Start ()
    {
    }

    void OnEnable ()
    {
        // navigationController must be assigned before the component is enabled, because it is
        // dereferenced here and again in OnDisable.
        BuildingGenerator.BuildingGeneratorFloorsMoved += BuildingGenerator_BuildingGeneratorFloorsMoved;
        LevelOfDetailManager.LODChanged += LevelOfDetailManager_LODChanged;
        navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
    }


    void OnDisable ()
    {
        BuildingGenerator.BuildingGeneratorFloorsMoved -= BuildingGenerator_BuildingGeneratorFloorsMoved;
        LevelOfDetailManager.LODChanged -= LevelOfDetailManager_LODChanged;
        navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
    }

    void NavigationController_BuildingFloorsFinishedGenerating (NavigationController navigationController)
    {
        matchHeightMarkerToBuildingHeight(BuildingGenerator.sharedInstance);
    }

    void LevelOfDetailManager_LODChanged(float normalizedCameraSize)
    {
        // With switchSidesAtLOD 0.5, a normalized size of 0.3 flips the marker, and 0.5 or above
        // unflips it.
        if (normalizedCameraSize < switchSidesAtLOD)
        {
            _heightMarker.flipped = true;
        }
        else
        {
            _heightMarker.flipped = false;
        }
    }

    private void BuildingGenerator_BuildingGeneratorFloorsMoved(BuildingGenerator buildingGenerator)
    {
        matchHeightMarkerToBuildingHeight(buildingGenerator);
    }


    private void matchHeightMarkerToBuildingHeight(BuildingGenerator buildingGenerator)
    {
        // Converts the building's current top from world space into this transform's space, so the
        // marker height is a local y value.
        _heightMarker.markerHeight = this.transform.InverseTransformPoint(buildingGenerator.currentBuildingHeight).y;
        // Evaluated left to right: with maxFloorCount 10, metersPerHashMark 3 and
        // metersPerWorldUnit 1.5, 10*3/1.5 = 20, and adding 0.5 gives 20.5.
        _heightMarker.totalHeight = buildingGenerator.maxFloorCount * _heightMarker.metersPerHashMark / _heightMarker.metersPerWorldUnit + extraHeightOnPole;        
        _heightMarker.calculate(true);
    }
}
