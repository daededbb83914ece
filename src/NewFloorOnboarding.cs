/*
 * On a first run, once the building's floors finish generating, this spawns an extra residential
 * floor at a viewport point. It then tweens the floor onto floor four's position and passes it to
 * the building generator's userAddFloor at index four. The handler is subscribed only while this
 * component is enabled. The building generator is read from its shared instance when the event
 * fires.
 */
using UnityEngine;
using DG.Tweening;

public class NewFloorOnboarding : MonoBehaviour
{
    public Vector2 spawnPositionViewport;
    public SingleFloor spawnFloorOnboarding;
    public NavigationController navigationController;

    private BuildingGenerator _buildingGenerator;
    private int _insertIndex = 4;


    void OnEnable()
    {
        navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
    }

    void OnDisable()
    {
        navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
    }

    void NavigationController_BuildingFloorsFinishedGenerating(NavigationController navigationController)
    {
        this._buildingGenerator = BuildingGenerator.sharedInstance;
        spawnFakeFloor();
    }

	void spawnFakeFloor ()
	{
        if (PlayerPrefVariables.notFirstTime == 0)
        {
            // Casting to Vector2 drops the camera's z, so the floor is instantiated at z 0.
            var position = (Vector2)Camera.main.ViewportToWorldPoint(spawnPositionViewport);

            SingleFloor spawnedFloor = Instantiate(spawnFloorOnboarding, position, Quaternion.identity)
                as SingleFloor;

            spawnedFloor.indexOfFloor = _insertIndex;
            spawnedFloor.transform.parent = this._buildingGenerator.transform;
            spawnedFloor.createFloor(BuildingEnums.FloorType.Residential);

            SingleFloor floorToMoveTo = _buildingGenerator.getFloor(4);
            Vector3 newPosition = floorToMoveTo.transform.position;

            // The empty slot at the insert index is shown while the floor flies in. It is hidden
            // in the tween's completion, just before the floor is added at that same index.
            _buildingGenerator.showEmptyFloor(_insertIndex);

            if (spawnedFloor != null) {

                FloorCreation.anticipateFloorType = BuildingEnums.FloorType.Residential;

                spawnedFloor.transform.DOMove(newPosition, 1.25f).SetEase(Ease.InCubic).OnComplete(delegate {
                    _buildingGenerator.hideEmptyFloor();
                    this._buildingGenerator.userAddFloor(spawnedFloor, _insertIndex, BuildingEnums.FloorType.Residential);
                });
            }
        }
	}
}
