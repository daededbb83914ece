/*
 * Turns taps into a radial push. OnTap converts the gesture's screen position to a world point
 * with z zeroed. OnClick then broadcasts an EffectPhysics point force to this object and its
 * children, when enabled and when the strength is non-zero. externalTriggerClick does the same for
 * a world position from other code.
 */
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Hit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Daltevio;

public class SCR_AreaEffectPhysics : MonoBehaviour
{
    public Camera targetCamera;

    public bool AddForceOnClick = true;
    [HideUnless("AddForceOnClick", false), Range(0, 500)]
    public float ClickForceStrength = 100;

    [HideUnless("AddForceOnClick", false), Range(0, 200)]
    public float ClickForceRadius = 100;
        
	public void Awake()
	{
        if(targetCamera == null)
        {
            // Without an assigned camera, the main camera is used.
            targetCamera = Camera.main;
        }
	}

    public void OnTap(TapGesture gesture)
    {
        var pos = targetCamera.ScreenToWorldPoint(gesture.ScreenPosition);
        // Zeroing z keeps the point on the 2D plane whatever the camera's depth.
        pos.z = 0;

        OnClick(pos);        
    }

    private void OnClick(Vector3 pos)
    {
        if (AddForceOnClick && ClickForceStrength != 0)
        {
            var click = ClickForceStrength;

            EffectPhysics.AddEffectPhysicsForceAtPoint(gameObject, pos, ClickForceRadius, click);
        }
    }

    public void externalTriggerClick(Vector3 pos)
    {
        OnClick(pos);
    }
}
