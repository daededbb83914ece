/*
 * Watches the AddWind sway and launches the helicopter once when the sway intensity passes a
 * threshold. It arms only if the building has at least 18 floors and the active BuildingLayer
 * index equals targetStateIndex. Both the layer event and the floors-finished event recompute that
 * arm flag, and the floors event also sets the helicopter's height. After the helicopter is
 * triggered, a latch blocks further triggers until resetMassDamperInteraction clears it;
 * PendulumSway calls that method once the ball has returned to the helicopter.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MassDamper : MonoBehaviour {

    public AddWind windController;
    private bool _shouldUpdate = false;
    private bool _hasTriggeredHelicoper = false;
    private bool _hasReset = false;
    private bool _isInStructureLayer = false;
    private bool _hasEnoughFloors = false;

    /// <summary>
    /// A building with 17 floors never arms the trigger; one with 18 or more does.
    /// </summary>
    private const int minFloorCountTriggerUpdate = 18;
    [StateUUID]
    public int targetStateIndex;

    [Range(0, 3)]
    public float WindIntensityTriggerHelicoper;

    [Range(0, 3)]
    public float EarthQuakeIntensityTriggerHelicoper;
	public PlaneObject helicopter;
    public NavigationController navigationController;

    public void Update()
    {
            if (_shouldUpdate && !_hasTriggeredHelicoper)
            {
            // Linear sway is tested against the wind threshold and sine sway against the
            // earthquake threshold, so a linear intensity of 2.1 with a wind threshold of 2 fires.
            // Other shape types never fire.
            if (windController.currentShapeType == ShapeType.linear && windController.currentSwayIntensity > WindIntensityTriggerHelicoper)
            {
                triggerHelicoper();
            }
            if (windController.currentShapeType == ShapeType.sine && windController.currentSwayIntensity > EarthQuakeIntensityTriggerHelicoper)
                {
                    triggerHelicoper();
                }              
        }
    }

	private void triggerHelicoper()
	{
		helicopter.triggerMotion(true);
		// From here on, Update skips every frame until resetMassDamperInteraction clears this
		// flag.
		_hasTriggeredHelicoper = true;
	}

    public void OnEnable()
    {
        BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;

        if (navigationController != null)
            navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
    }

    void NavigationController_BuildingFloorsFinishedGenerating(NavigationController navigationController)
    {
        _hasEnoughFloors = BuildingGenerator.sharedInstance.floorCount >= minFloorCountTriggerUpdate;
        // The layer flag comes from the last BuildingLayerEnabled event, so this stays false until
        // at least one such event has arrived.
        _shouldUpdate = _hasEnoughFloors && _isInStructureLayer;

		helicopter.setHeight();
    }

    public void OnDisable()
    {
        BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
        if (navigationController != null)
            navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
    }

    void HandleLayerEnabled(int index)
    {
        _hasEnoughFloors = BuildingGenerator.sharedInstance.floorCount >= minFloorCountTriggerUpdate;
        _isInStructureLayer = index == targetStateIndex;

        _shouldUpdate = _hasEnoughFloors && _isInStructureLayer;
    }
	
    public void resetMassDamperInteraction()
    {
        _hasTriggeredHelicoper = false;
    }
}
