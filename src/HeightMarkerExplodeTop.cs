/*
 * Shows a confetti explosion when the building reaches its maximum floor count and hides it when
 * the count is anything else. While enabled it listens to the static floor-added and floor-removed
 * events and to the navigation controller's finished-generating event, and it ignores floor
 * changes until generation has finished.
 */
using UnityEngine;

public class HeightMarkerExplodeTop : MonoBehaviour , IAudioVariable {
	public	GameObject				explosion					=	null;
	public	NavigationController	navigationController			=	null;
	private	AudioVariableInfo		_buildingReachedTopAudio;
	/// <summary>
	/// Stays false until the navigation controller reports that generation is done, so floors added
	/// while the building is first built don't set off the explosion.
	/// </summary>
	private	bool					_buildingHasFinishedGenerating	=	false;

	private	void OnEnable() {
		BuildingGenerator.BuildingGeneratorFloorAdded			+=	BuildingGenerator_BuildingGeneratorFloorCountChanged;
		BuildingGenerator.BuildingGeneratorFloorRemoved			+=	BuildingGenerator_BuildingGeneratorFloorCountChanged;
		if (navigationController != null) {
			navigationController.BuildingFloorsFinishedGenerating	+=	BuildingFloorsFinishedGenerating;
		}
	}

	private	void	BuildingFloorsFinishedGenerating(NavigationController navigationController) {
		_buildingHasFinishedGenerating	=	true;
	}

	private	void OnDisable() {
		BuildingGenerator.BuildingGeneratorFloorAdded			-=	BuildingGenerator_BuildingGeneratorFloorCountChanged;
		BuildingGenerator.BuildingGeneratorFloorRemoved			-=	BuildingGenerator_BuildingGeneratorFloorCountChanged;
		if (navigationController != null) {
			navigationController.BuildingFloorsFinishedGenerating	-=	BuildingFloorsFinishedGenerating;
		}
	}
	
	public	void registerAudioVariables(AudioVariableMasterList master)	{
		master.registerAudioVariable("Confetti", ref _buildingReachedTopAudio);
	}

	private	void BuildingGenerator_BuildingGeneratorFloorCountChanged(BuildingGenerator	buildingGenerator, SingleFloor	singleFloor) {
		if (_buildingHasFinishedGenerating) {
			// Reaching the maximum shows the explosion and pulses the audio; any other count hides
			// it.
			if (buildingGenerator.floorCount == buildingGenerator.maxFloorCount) {
				explosion.SetActive(true);
				if (_buildingReachedTopAudio != null) {
					_buildingReachedTopAudio.pulseValue(1);
				}
			} else {
				if (explosion.activeSelf) {
					explosion.SetActive(false);
				}
			}
		}
	}
}
