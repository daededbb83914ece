/*
 * Each frame, sizes the orthographic camera so the BoxCollider2D bounds always fit in view.
 */
using UnityEngine;

public class CONTENT_CameraToAspect : MonoBehaviour {
	public void Start () {
		UpdateSelf();
	}
	
	private void Update () {
		UpdateSelf();
	}

	public void UpdateSelf() {
		var cam = GetComponent<Camera>();
		var bounds = GetComponent<BoxCollider2D>();
		
		var aspect = bounds.size.x/bounds.size.y;
		
		if (cam.aspect < aspect) {
			// Example: bounds of 20x10 (aspect 2) on a 1.5 screen give 10*(2/1.5)/2 ≈ 6.67, which
			// keeps the full width visible.
			cam.orthographicSize = bounds.size.y * (aspect/cam.aspect) / 2f;
		} else {
			cam.orthographicSize = bounds.size.y / 2f;
		}
	}
}
