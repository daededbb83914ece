/*
 * Paints every vertex of the assigned background meshes with the sunset information's current
 * building color, and every floor mesh with its current ground color. It repaints once at Start
 * and again whenever the sunset information raises Unpaused. The handler is attached in OnEnable
 * and detached in OnDisable, so a disabled component stops repainting.
 */
using UnityEngine;

public class ChangeMeshColors : MonoBehaviour {

    [Header ("Background Prefabs")]
    public PrintSunsetInformation sunsetInformation;
    public Mesh[] backgroundPrefabMeshes;
    public Mesh[] floorMeshes;

    private void OnEnable () {
        sunsetInformation.Unpaused += SunsetInformation_Unpaused;
    }

    private void OnDisable () {
        sunsetInformation.Unpaused -= SunsetInformation_Unpaused;
    }

    private void SunsetInformation_Unpaused () {
        updateMeshColors ();
    }

    // Use this for initialization
    void Start () {
        updateMeshColors ();
    }

    private void updateMeshColors () {
        for (int i = 0; i < backgroundPrefabMeshes.Length; i++) {
            // Unity accepts a colors array only if its length matches vertexCount, so a fresh
            // array is built for each mesh. Writing to the Mesh object changes it for every
            // renderer that uses that mesh.
            Color[] backgroundColors = new Color[backgroundPrefabMeshes[i].vertexCount];
            for (int k = 0; k < backgroundColors.Length; k++) {
                backgroundColors[k] = sunsetInformation.currentBuildingColor;
            }
            backgroundPrefabMeshes[i].colors = backgroundColors;
        }
        
        for (int i = 0; i < floorMeshes.Length; i++) {
            Color[] backgroundColors = new Color[floorMeshes[i].vertexCount];
            for (int k = 0; k < backgroundColors.Length; k++) {
                backgroundColors[k] = sunsetInformation.currentGroundColor;
            }
            floorMeshes[i].colors = backgroundColors;
        }
    }
}
