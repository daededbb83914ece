/*
 * Temporarily lifts a group of renderers above others. moveLayersToDestinationLayer moves each
 * renderer under parentGameObject to its mapped sorting layer and adds a fixed amount to its
 * sorting order. moveLayersBackToOriginalLayer restores the saved layer and subtracts the same
 * amount. The renderer list and the layer map are built on the first move and cached. Calls must
 * alternate: two moves without a restore overwrite the saved layers and add the amount twice.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityToolbag;

public class ChangeSortingOrder : MonoBehaviour {

    public GameObject parentGameObject;
    
    public int addSortingOrderAmount = 1000;
    
    public List<SortingLayerMapping> layerMap = new List<SortingLayerMapping>();

    /// <summary>
    /// Lookup from starting layer id to panning layer id, built from layerMap on first use.
    /// </summary>
    Dictionary<int, int> _layerMap;
    Renderer[] _renderers;
    /// <summary>
    /// The layer each renderer had before the last move, index-aligned with _renderers.
    /// </summary>
    int[] _oldLayersIds;

    [System.Serializable]
    public class SortingLayerMapping {
        [SortingLayer]
        public int startingSortingLayer;
        [SortingLayer]
        public int panningSortingLayer;
    }

    protected virtual void Awake () {
        if (parentGameObject == null) {
            parentGameObject = gameObject;
        }
    }
    
    private void lazyInit() {
        if (_layerMap == null) {
            _layerMap = new Dictionary<int, int>();
            for (int i = 0; i < layerMap.Count; i++) {
                // Dictionary.Add throws if two mappings share a starting layer.
                _layerMap.Add(layerMap[i].startingSortingLayer, layerMap[i].panningSortingLayer);
            }
        }
        if (_renderers == null) {
            // The search includes inactive children and runs only once, so renderers added later
            // are never lifted.
            _renderers = parentGameObject.GetComponentsInChildren<Renderer>(true);
            _oldLayersIds = new int[_renderers.Length];
        }
    }
    
    public virtual void moveLayersToDestinationLayer () {
        lazyInit();
        for (int i = 0; _renderers != null && i < _renderers.Length; i++) {
            Renderer r = _renderers[i];
            if (r != null) {
                _oldLayersIds[i] = r.sortingLayerID;
                int destinationLayer;
                // Renderers on unmapped layers keep their layer but still get the order boost.
                if (_layerMap.TryGetValue(r.sortingLayerID, out destinationLayer)) {
                    r.sortingLayerID = destinationLayer;
                }
                r.sortingOrder += addSortingOrderAmount;
            }
        }
    }

    public virtual void moveLayersBackToOriginalLayer () {
        // Before the first move _renderers is null, so this loop does nothing.
        for (int i = 0; _renderers != null && i < _renderers.Length; i++) {
            Renderer r = _renderers[i];
            if (r != null) {
                r.sortingLayerID = _oldLayersIds[i];
                r.sortingOrder -= addSortingOrderAmount;
            }
        }
    }
}
