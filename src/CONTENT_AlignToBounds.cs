/*
 * Each late update, places this object at Offset scaled by the orthographic camera's half-width
 * and half-height.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CONTENT_AlignToBounds : MonoBehaviour {
	public Vector2 Offset;
	public Camera Camera;

	public void LateUpdate() {
		transform.localPosition = new Vector2(Camera.orthographicSize * Camera.aspect * Offset.x, Camera.orthographicSize * Offset.y);
	}
}
