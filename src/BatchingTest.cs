/*
 * Fills the main camera's view with copies of a prefab laid out in evenly spaced rows, parented
 * under this object. SpawnPrefabs first destroys every existing child, then splits the
 * orthographic view height into rows and calls SpawnPrefabsAlongLine for each row. That method
 * spreads instances along the row at Density per world unit. Each copy gets a fixed world z and
 * scale, has its VisualOn child switched on, and loses any ElectricalAppliance component.
 */
using UnityEngine;
using System.Collections.Generic;

public class BatchingTest : MonoBehaviour {

    public GameObject                   PrefabToSpawn;
    public List<GameObject>             SpawnedPrefabs;

    [Range(0.1f, 35.0f)]
    public float                        Density = 10.0f;

    public float spawnedObjsZ = 1;
    public Vector3 spawnedObjsLocalScale = new Vector3(1, 1, 1);

    protected virtual void SpawnPrefabs() {

        ClearAll();

        SpawnedPrefabs = new List<GameObject>();

        // Uniformly generate rows of points across the screen height
        float progress = 0;
        Vector2 leftCorner;
        Vector2 rightCorner;
        // These are the world-space corners of the viewport; only their x values are used, as the
        // ends of each row.
        Vector2 maxBounds = (Vector2)Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector2 minBounds = (Vector2)Camera.main.ViewportToWorldPoint(Vector3.zero);
        // Rows start at world y = -orthographicSize and step up by height/h, measured from world y
        // 0 rather than from the camera's position. The top edge itself gets no row. Example: size
        // 5 and Density 10 give a height of 10 and h = 100 rows, 0.1 units apart.
        float height = (Camera.main.orthographicSize * 2);
        int h = Mathf.RoundToInt(height * Density);
        float mStep = 1.0f / h;
        
        for (int i = 0; i < h; i++) {

            progress = i * mStep;
            leftCorner = new Vector2(minBounds.x, progress * height - Camera.main.orthographicSize);
            rightCorner = new Vector2(maxBounds.x, progress * height - Camera.main.orthographicSize);

            SpawnPrefabsAlongLine(leftCorner, rightCorner);
        }
    }

    protected void SpawnPrefabsAlongLine(Vector2 lineStart, Vector2 lineEnd) {

        float                           progress = 0.0f;
        float                           step;
        GameObject                      obj = null;

        // Density of 1 = 1 per unit
        // Density of 2 = 2 per unit
        step = (lineStart - lineEnd).magnitude;

        // Unlike the rows, this loop runs to whileThresh inclusive, so both ends of the line get
        // an instance. A 20-unit line at Density 10 gives 201 instances spaced 0.1 apart.
        int whileThresh = Mathf.RoundToInt(step * Density);
        float mStep = 1.0f / whileThresh;

        for (int i = 0; i <= whileThresh; i++) {

            progress = i * mStep;
            obj = (GameObject)GameObject.Instantiate(PrefabToSpawn);
            obj.transform.position = (Vector3)EvaluatePos(lineStart, lineEnd, progress);
            obj.transform.SetParent(transform);
            obj.transform.localPosition = obj.transform.localPosition.SetZ(0);
            obj.SetActive(true);
            SpawnedPrefabs.Add(obj);

            // The final world z is spawnedObjsZ, set after parenting so the parent's transform
            // does not shift it.
            obj.transform.position = obj.transform.position.SetZ(spawnedObjsZ);
            obj.transform.localScale = spawnedObjsLocalScale;

            if (obj.transform.FindChild("VisualOn")) {
                obj.transform.FindChild("VisualOn").gameObject.SetActive(true);
            }
            if (obj.GetComponent<ElectricalAppliance>()) {
                // DestroyImmediate removes the component at once, so the spawned copies never run
                // ElectricalAppliance code.
                DestroyImmediate(obj.GetComponent<ElectricalAppliance>());
            }
        }
    }

    private Vector2 EvaluatePos(Vector2 lineStart, Vector2 lineEnd, float progress) {
        return lineStart + (lineEnd - lineStart) * progress;
    }

    public void ClearAll() {
        int objs = transform.childCount;
        // Always takes child 0, because each immediate destroy shifts the remaining children down.
        // The count is read once, before the loop starts.
        for (int i = 0; i < objs; i++) {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }
}
