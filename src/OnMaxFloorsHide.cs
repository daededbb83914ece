/*
 * Slides an action panel off-screen while a building is at its maximum floor count, and back once
 * floors drop below it. Awake stores the panel's starting X offset as the on-screen target. Floor
 * add and remove events, heard only while enabled, compare floorCount with MaxNumFloors and tween
 * only when the hidden state must flip.
 */
using UnityEngine;
using DG.Tweening;
using Daltevio;

public class OnMaxFloorsHide : MonoBehaviour {
	public float duration = .5f;
	public float offsetXOffscreen = 1f;

	public TBRelativePositioning actionPanelPositioning;

	bool _hidden = false;

	Tweener _tweener = null;

	float _offsetXOnscreen = 0;

	void Awake () {
		_offsetXOnscreen = actionPanelPositioning.offset.x;
	}
	
	void OnEnable () {
		BuildingGenerator.BuildingGeneratorFloorAdded += BuildingGenerator_BuildingGeneratorFloorCountChanged;
		BuildingGenerator.BuildingGeneratorFloorRemoved += BuildingGenerator_BuildingGeneratorFloorCountChanged;
	}

	void OnDisable () {
		BuildingGenerator.BuildingGeneratorFloorAdded -= BuildingGenerator_BuildingGeneratorFloorCountChanged;
		BuildingGenerator.BuildingGeneratorFloorRemoved -= BuildingGenerator_BuildingGeneratorFloorCountChanged;
	}

	void BuildingGenerator_BuildingGeneratorFloorCountChanged (BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
		if (buildingGenerator.floorCount >= buildingGenerator.MaxNumFloors && !_hidden) {
			animateToOffset(offsetXOffscreen, true);
		} else if (buildingGenerator.floorCount < buildingGenerator.MaxNumFloors && _hidden) {
			animateToOffset(_offsetXOnscreen, false);
		}
	}

	void animateToOffset(float offsetX, bool hiding) {
		_hidden = hiding;
		// Stops a still-running tween so two never fight over the offset; the new one starts from
		// the current offset.
		_tweener.Kill();
		_tweener = DOTween.To((float x) => {
			Vector2 offset = actionPanelPositioning.offset;
			offset.x = x;
			actionPanelPositioning.offset = offset;
			actionPanelPositioning.updateCalculations();
		}, actionPanelPositioning.offset.x, offsetX, duration);
	}
}
