/*
 * Ties a state UUID to one part of the building. Changing visibility adds or removes that part's
 * physics layers in the culling mask of the camera tagged "slaveCamera" and raises a static
 * enabled or disabled event. Isolating it turns on its controls, adds its layers to the touch
 * camera layer and selects the matching state in StateBehaviorManager. BuildingLayersController
 * decides which layer is visible or isolated.
 */
using UnityEngine;
using TouchScript.Layers;
using UnityEngine.Serialization;

[RequireComponent (typeof(BuildingLayersController))]
public class BuildingLayer : MonoBehaviour
{
    [StateUUID]
    [Header ("Corresponding state")]
    [FormerlySerializedAs("stateIndex")]
    public int stateUUID;
    [Header ("Physics layer that render this part of the building")]
    public LayerMask targetLayerMask;
    [Header ("GameObject to enable/disable")]
    public GameObject targetLayerControls;
    public GameObject[] otherObjects;
    [Header ("Leave Blank if nothing")]
    public GameObject closeUpLoop;
    [Header ("Touch layer for this part of building")]
    public TBCameraLayer2D cameraLayer;

    public delegate void BuildingLayerEnabledEvent (int stateIndex);

    public static event BuildingLayerEnabledEvent BuildingLayerEnabled;

    public static event BuildingLayerEnabledEvent BuildingLayerDisabled;

    private bool _visible;

    public bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            // Only a real change re-culls and raises an event, so setting the same value twice
            // fires nothing.
            if (_visible != value) {
                _visible = value;
                setCulling (_visible);
                if (visible) {
                    if (BuildingLayerEnabled != null) {
                        BuildingLayerEnabled (stateUUID);
                    }
                }
                else {
                    if (BuildingLayerDisabled != null) {
                        BuildingLayerDisabled (stateUUID);
                    }
                }
            }
        }
    }


    public void setIsolated (bool isolated)
    {
        // Controls and touch input follow isolation, but a state is selected only when isolating,
        // never when releasing.
        setControls (isolated);
        setTouchEnabled (isolated);

        if (isolated) {
            selectState ();
        }
    }

    void setControls (bool toEnable)
    {
        targetLayerControls.SetActive (toEnable);

        // otherObjects may be null; the loop condition guards against it.
        for (int i=0; otherObjects!=null && i < otherObjects.Length; i++) {
            otherObjects [i].SetActive (toEnable);
        }

        if (closeUpLoop != null) {
            closeUpLoop.SetActive (toEnable);
        }
    }

    /// <summary>
    /// Sets controls and touch input without selecting a state; the culling mask changes only
    /// through visible.
    /// </summary>
    public void setControlsAndCulling (bool toEnable)
    {
        setControls (toEnable);
        setTouchEnabled (toEnable);
    }

    void selectState ()
    {
        if (StateBehaviorManager.sharedInstance != null) {
            int stateIndex = StateBehaviorManager.sharedInstance.indexForStateUUID (stateUUID);
            StateBehaviorManager.sharedInstance.setStateIndex (stateIndex);
        }
    }

    void setTouchEnabled (bool toEnable)
    {
        if (cameraLayer == null) {
            return;
        }
        if (toEnable) {
            // OR adds this layer's bits to the touch mask; AND with the complement removes only
            // those bits and leaves the other bits as they are.
            cameraLayer.LayerMask |= targetLayerMask;
        }
        else {
            cameraLayer.LayerMask &= ~targetLayerMask;
        }
    }

    void setCulling (bool toEnable)
    {
        // The camera is looked up by tag on every call.
        Camera camera = GameObject.FindWithTag ("slaveCamera").GetComponent<Camera> ();
        if (toEnable) {
            camera.cullingMask |= targetLayerMask;
        }
        else {
            camera.cullingMask &= ~targetLayerMask;
        }
    }
}
