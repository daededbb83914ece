/*
 * Each LateUpdate sets local x to the mesh bounds width times ScalarX times local x scale, keeping
 * y.
 */
using UnityEngine;

public class CONTENT_SetXToPivot : MonoBehaviour {

    public float ScalarX = 1;

    public void LateUpdate()
    {
        transform.localPosition = new Vector2(( GetComponent<MeshRenderer>().bounds.size.x * ScalarX) * transform.localScale.x, transform.localPosition.y);
	}
}
