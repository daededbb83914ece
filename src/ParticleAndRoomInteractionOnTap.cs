/*
 * Routes building taps by the active layer. In the electricity layer, a tap raises an analytics
 * event and toggles the tapped room's lights. In the water layer, it triggers that room's water
 * particles. Layer enable and disable events, received only while this component is enabled,
 * decide which mode is active.
 */
using UnityEngine;


public class ParticleAndRoomInteractionOnTap : MonoBehaviour
{
	public delegate void TapLightOnAnalyticsEvent();
    public static event TapLightOnAnalyticsEvent TapLightOnAnlytics;

	[StateUUIDAttribute]
	public int electricIndex;

    [StateUUIDAttribute]
    public int waterIndex;

    public Camera targetCamera;

    private bool isOnElectricity = false;
    private bool isOnWater = false;

    private void HandleLayerEnabled(int stateIndex)
    {
        // Enabling any layer resets both flags, so at most one mode is on unless electricIndex
        // equals waterIndex.
        isOnElectricity = stateIndex == electricIndex;
        isOnWater = stateIndex == waterIndex;
    }

    private void HandleLayerDisabled(int stateIndex)
    {
        // Disabling clears only the flag of the layer being closed.
        if (stateIndex == electricIndex)
        {
            isOnElectricity = false;
        }

        if (stateIndex == waterIndex)
        {
            isOnWater = false;
        }
    }

	public void OnTap(TouchScript.Gestures.TapGesture gesture)
    {
        if (isOnElectricity)
        {
            // The analytics event fires on every tap in this layer, even when no room is hit.
            if (TapLightOnAnlytics != null) { TapLightOnAnlytics(); }
            // There is no fallback for targetCamera here, so it must be assigned.
            Vector3 worldPoint = targetCamera.ScreenToWorldPoint(gesture.ScreenPosition);
            SingleRoom room = BuildingGenerator.sharedInstance.roomAtWorldPosition(worldPoint, 0.005f);
            if (room != null)
            {
                room.ToggleLighting();
            }
        }

        if (isOnWater)
        {
            Vector3 worldPoint = targetCamera.ScreenToWorldPoint(gesture.ScreenPosition);
            SingleRoom room = BuildingGenerator.sharedInstance.roomAtWorldPosition(worldPoint, 0.005f);
            if (room != null)
            {
                room.TriggerWaterParticles();
            }
        }
    }

	public void OnEnable()
    {
        BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;
        BuildingLayer.BuildingLayerDisabled += HandleLayerDisabled;
    }

    public void OnDisable()
    {
        BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
        BuildingLayer.BuildingLayerDisabled -= HandleLayerDisabled;
    }
}
