/*
 * Fits a boid simulation and an optional touch collider to the bounds of the miniature buildings
 * each time those are deserialized. It listens only while this component is enabled.
 */
using UnityEngine;

public class CONTENT_SetBoidsBounds : MonoBehaviour 
{
	public SCR_BoidSimulation boids;

	public float scalarBoidBound = 1f;

	public BoxCollider2D touch;

	public Vector2 offsetCenter = new Vector2(0f, 3f);

    public void OnEnable()
    {
        MinatureBuildingDeserializer.MiniBuildingsDeserialized += HandlePanZoomBoundsSetEvent;
    }

    private void HandlePanZoomBoundsSetEvent(Bounds bounds, float numBuildingsMultiplier, float highestY)
    {
        boids.gameObject.transform.position = bounds.center + new Vector3(offsetCenter.x, offsetCenter.y, 0f);
        // Full width is twice the extent; for example, extents.x of 5 and a scalar of 1.2 give a
        // width of 12. Only the x size changes.
        boids.Size.x = bounds.extents.x * 2 * scalarBoidBound;
        if(touch != null)
        {
            // The touch width is unscaled, and its height is kept.
            touch.size = new Vector2(bounds.extents.x * 2, touch.size.y);
        }
    }

    public void OnDisable()
    {
        MinatureBuildingDeserializer.MiniBuildingsDeserialized -= HandlePanZoomBoundsSetEvent;
    }

}
