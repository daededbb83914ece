/*
 * On start, puts every MeshRenderer under this object, inactive ones included, on the Foreground
 * sorting layer.
 */
using UnityEngine;


public class CONTENT_Facade : MonoBehaviour {

    public void Start() {
        var bits = GetComponentsInChildren<MeshRenderer>(true);
        foreach (var b in bits) {
            b.sortingLayerName = "Foreground";
        }
    }

}
