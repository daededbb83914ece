/*
 * Coordinates the child BuildingLayer components. A select request from SelectStateButton makes
 * one layer visible and isolated and hides all others; an unselect hides everything. After each
 * change, the configured "none" state is selected when nothing is visible, LayerControllerChanged
 * is raised and the label manager conforms its labels. Layers are gathered once in Awake, so
 * layers added later are not seen.
 */
using UnityEngine;
using TouchScript.Layers;
using TouchScript.Hit;

public class BuildingLayersController : MonoBehaviour
{
    public enum LayerState {
        None,
        Isolated,
        Multiple
    }

    public delegate void LayerControllerChangedEvent (BuildingLayersController controller);

    public static event LayerControllerChangedEvent LayerControllerChanged;

    [StateUUID]
    public int noneState;

    public TBLabelManager labelManager;

    private BuildingLayer[] _layers;
    
    void Awake ()
    {
        // GetComponentsInChildren without arguments skips inactive children.
        _layers = GetComponentsInChildren<BuildingLayer>();
    }

    void OnEnable ()
    {
        // Subscribing here and unsubscribing in OnDisable makes a disabled controller ignore
        // button requests.
        SelectStateButton.SelectStateRequested += SelectStateButton_SelectedState;
        SelectStateButton.UnselectStateRequested += SelectStateButton_UnselectedState;
    }

    void OnDisable ()
    {
        SelectStateButton.SelectStateRequested -= SelectStateButton_SelectedState;
        SelectStateButton.UnselectStateRequested -= SelectStateButton_UnselectedState;
    }

    void SelectStateButton_SelectedState (int stateUUID)
    {
        setSelectedStateUUID (stateUUID, true);
    }

    void SelectStateButton_UnselectedState (int stateUUID)
    {
        setSelectedStateUUID (stateUUID, false);
    }

    public void setSelectedStateUUID (int stateUUID, bool selected)
    {
        BuildingLayer layer = layerForStateUUID (stateUUID);
        // Unknown UUIDs are ignored and raise no event.
        if (layer != null) {
            layer.visible = selected;
            isolationLogic (layer);
        }
    }

    //determine which layers are isolated and which should be visible based on the requested layer
    void isolationLogic (BuildingLayer requestedLayer)
    {
        // Visible here means the request was a select, because setSelectedStateUUID has already
        // applied the new visibility.
        if (requestedLayer.visible) {
            //the requestedLayer becomes isolated
            setLayerIsolated (requestedLayer);
            //the rest of layers become non visible
            for (int i=0; _layers != null && i < _layers.Length; i++) {
                BuildingLayer layer = _layers [i];
                if (layer != requestedLayer) {
                    // Hiding the others fires BuildingLayerDisabled for each one that was visible.
                    layer.visible = false;
                }
            }
        }
        else {
            // nothing should be isolated
            setLayerIsolated ();

            // The requested layer is included, but it is already hidden, so it raises no second
            // event.
            for (int i=0; _layers != null && i < _layers.Length; i++) {
                BuildingLayer layer = _layers [i];
                layer.visible = false;
            }
        }

        int isolatedLayerIndex = 0;
        // Only the None case is used here; the index output is discarded.
        LayerState state = currentState (ref isolatedLayerIndex);
        if( state == LayerState.None){
            StateBehaviorManager.sharedInstance.setStateIndex (StateBehaviorManager.sharedInstance.indexForStateUUID(noneState));
        }

        if (LayerControllerChanged != null) {
            LayerControllerChanged (this);
        }
        
        labelManager.conformFreeFloatingLabels ();
    }

    void setLayerIsolated (BuildingLayer isolated = null)
    {
        // Every other layer is released first and the chosen one isolated last, so its touch bits
        // end up set even when layer masks overlap.
        for (int i=0; _layers != null && i < _layers.Length; i++) {
            BuildingLayer layer = _layers [i];
            if (layer != isolated) {
                layer.setIsolated (false);
            }
        }
        if (isolated != null) {
            isolated.setIsolated (true);
        }
    }

    BuildingLayer layerForStateUUID (int stateUUID)
    {
        for (int i=0; _layers != null && i < _layers.Length; i++) {
            BuildingLayer layer = _layers [i];
            // The first layer with a matching UUID wins; any later duplicates are never reached.
            if (layer.stateUUID == stateUUID) {
                return layer;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts visible layers. Zero gives None; exactly one gives Isolated and writes its array
    /// position to isolatedLayerIndex; two or more give Multiple and leave the ref unchanged.
    /// Example: visibility [false, true, false] yields Isolated with index 1.
    /// </summary>
    public LayerState currentState (ref int isolatedLayerIndex)
    {
        int visibleCount = 0;
        int isolatedIndex = 0;

        for (int i=0; _layers != null && i < _layers.Length; i++) {
            BuildingLayer layer = _layers [i];
            if (layer.visible) {
                visibleCount++;
                isolatedIndex = i;
            }
        }

        if (visibleCount == 0) {
            return LayerState.None;
        }
        else if (visibleCount == 1) {
            isolatedLayerIndex = isolatedIndex;
            return LayerState.Isolated;
        }
        else
            return LayerState.Multiple;
    }

    public bool layerVisible (int stateIndex)
    {
        // The parameter is matched as a state UUID, not as an index.
        BuildingLayer layer = layerForStateUUID (stateIndex);
        if (layer != null) {
            return layer.visible;
        }
        return false;
    }
}
