/*
 * Keeps a chamber at the top of the building and shows it only for tall buildings. On every
 * floor-added or floor-removed event it moves to the top floor's height at the ground level's x.
 * It shows the visual once there are at least 18 floors; when the count drops below 18, it hides
 * the visual and removes the mass damper ball.
 */
using UnityEngine;

public class MassChamber : MonoBehaviour
{
    [StateUUID]
    public int targetStateIndex;
    public GameObject visualContainer;
    public PendulumSway massDamperBall;

    public void enableVisual (bool toEnable) {
        visualContainer.SetActive(toEnable);
    }

	private void PositionSelf()
    {
        float worldTop = BuildingGenerator.sharedInstance.TopFloorWorldPositionY;
        float worldX = BuildingGenerator.sharedInstance.GroundLevel.x;

        // Depth is fixed at 0.
        transform.position = new Vector3(worldX, worldTop, 0);
    }

    public void OnEnable()
    {
        BuildingGenerator.BuildingGeneratorFloorAdded += floorChanged;
        BuildingGenerator.BuildingGeneratorFloorRemoved += floorChanged;
    }

    void floorChanged(BuildingGenerator buildingGenerator, SingleFloor singleFloor)
    {
        PositionSelf();

        bool shouldEnable = BuildingGenerator.sharedInstance.floorCount >= 18;

        // Only changes of visibility act, so the ball is removed once per hide rather than on
        // every floor removal.
        if (!visualContainer.activeSelf && shouldEnable) {
            visualContainer.SetActive(true);
        } else if (visualContainer.activeSelf && !shouldEnable) {
            visualContainer.SetActive(false);
            massDamperBall.removeMassDamperBall();
        }
    }


    public void OnDisable()
    {
        BuildingGenerator.BuildingGeneratorFloorAdded -= floorChanged;
        BuildingGenerator.BuildingGeneratorFloorRemoved -= floorChanged;
    }
}
