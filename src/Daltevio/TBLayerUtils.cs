/*
 * Static helpers that push a physics layer, sorting layer or sorting order onto a GameObject and
 * its descendants. The recursive methods walk the transform hierarchy themselves, so they reach
 * inactive children, apply the "TBLayerIgnore" tag where they test it and can skip subtrees whose
 * root carries stopBeforeTag. The setSortingLayer, setSortingOrder and addToSortingOrder methods
 * instead use GetComponentsInChildren, which by default leaves out inactive objects, and they
 * consult neither tag.
 */
using UnityEngine;

namespace Daltevio
{
    public class TBLayerUtils {
        public static void setLayerRecursively(GameObject obj, string layerName) {
            // NameToLayer returns -1 for an unknown name, and the int overload treats that as a
            // no-op.
            int newLayerNumber = LayerMask.NameToLayer(layerName);
            setLayerRecursively(obj, newLayerNumber);
        }

        public static void setLayerRecursively(GameObject obj, int layerNum) {
            // A negative layer number stops the walk here, so an unknown layer name leaves the
            // whole hierarchy unchanged.
            if (obj == null || layerNum < 0) {
                return;
            }
            // A tagged object keeps its own layer, but its children are still visited and can
            // change.
            if (!obj.CompareTag("TBLayerIgnore")) {
                obj.layer = layerNum;
            }
            foreach (Transform child in obj.transform) {
                setLayerRecursively(child.gameObject, layerNum);
            }
        }

        public static bool isGameObjectinLayerMask(GameObject obj, LayerMask mask)
        {
            // Turns the layer index into its single mask bit, e.g. layer 8 becomes 256, and the
            // object counts as in the mask when that bit is also set in mask.value.
            int objLayerMask = (1 << obj.layer);
            if ((mask.value & objLayerMask) > 0) {
                return true;
            }
            return false;
        }

        public static void setSortingLayerRecursively(GameObject obj, string layerName, string stopBeforeTag = null) {
            if (obj == null){
                return;
            }
            Renderer r = obj.GetComponent<Renderer>();
            if (r != null && !obj.CompareTag("TBLayerIgnore")) {
                r.sortingLayerName = layerName;
            }
            foreach (Transform child in obj.transform) {
                // A child whose tag equals stopBeforeTag is skipped along with its whole subtree,
                // while a null stopBeforeTag lets every child through.
                if (string.IsNullOrEmpty(child.tag) || stopBeforeTag != child.tag){
                    setSortingLayerRecursively(child.gameObject, layerName, stopBeforeTag);
                }
            }
        }

        public static void setSortingLayerRecursively(GameObject obj, int layerId, string stopBeforeTag = null){

            if (obj == null) {
                return;
            }
            Renderer r = obj.GetComponent<Renderer>();
            if (r != null && !obj.CompareTag("TBLayerIgnore")) {
                // Same walk as the string overload, but the sorting layer is assigned by id.
                r.GetComponent<Renderer>().sortingLayerID = layerId;
            }
            foreach (Transform child in obj.transform) {
                if (string.IsNullOrEmpty(child.tag) || stopBeforeTag != child.tag){
                    setSortingLayerRecursively(child.gameObject, layerId, stopBeforeTag);
                }
            }
        }
        
        public static void setSortingOrderRecursively(GameObject obj, int order, string stopBeforeTag = null, bool additiveMode = false){
            if (obj == null) {
                return;
            }
            Renderer r = obj.GetComponent<Renderer>();
            if (r != null) {
                // In additive mode each renderer's existing order is shifted, e.g. 5 with order 10
                // becomes 15; otherwise every visited renderer gets exactly order, and
                // TBLayerIgnore is not consulted.
                if (additiveMode){
                    r.sortingOrder += order;
                }else{
                    r.sortingOrder = order;
                }
            }
            foreach (Transform child in obj.transform) {
                if (string.IsNullOrEmpty(child.tag) || stopBeforeTag != child.tag){
                    setSortingOrderRecursively(child.gameObject, order, stopBeforeTag, additiveMode);
                }
            }
        }

        /// <summary>
        /// Offsets every descendant renderer with no stop tag, like the additive mode of
        /// setSortingOrderRecursively.
        /// </summary>
        public static void addToSortingOrderRecursively(GameObject obj, int addOrder){
            if (obj == null) {
                return;
            }
            Renderer r = obj.GetComponent<Renderer>();
            if (r != null) {
                r.sortingOrder += addOrder;
            }
            foreach (Transform child in obj.transform) {
                addToSortingOrderRecursively(child.gameObject, addOrder);
            }
        }

        public static void setSortingLayer(GameObject obj, int layerId)
        {
            if (obj == null)
            {
                return;
            }
            // The result includes obj's own Renderer as well as those found on its active
            // descendants.
            Renderer[] children = obj.GetComponentsInChildren<Renderer>();
            foreach(Renderer r in children)
            {
                r.sortingLayerID = layerId;
            }
        }

        public static void setSortingLayer(GameObject obj, string layerName)
        {
            if (obj == null)
            {
                return;
            }
            Renderer[] children = obj.GetComponentsInChildren<Renderer>();
            foreach(Renderer r in children)
            {
                r.sortingLayerName = layerName;
            }
        }

        public static void setSortingOrder(GameObject obj, int order)
        {
            if (obj == null)
            {
                return;
            }
            Renderer[] children = obj.GetComponentsInChildren<Renderer>();
            foreach(Renderer r in children)
            {
                r.sortingOrder = order;
            }
        }

        public static void addToSortingOrder(GameObject obj, int addOrder)
        {
            if (obj == null)
            {
                return;
            }
            Renderer[] children = obj.GetComponentsInChildren<Renderer>();
            foreach(Renderer r in children)
            {
                // Calls accumulate, e.g. two calls with 3 raise an order of 0 to 6.
                r.sortingOrder += addOrder;
            }
        }

    }
}
