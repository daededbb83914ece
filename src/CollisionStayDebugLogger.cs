/*
 * Receives Unity's per-frame 2D collision-stay and trigger-stay callbacks, and both bodies are
 * empty.
 */
using UnityEngine;

public class CollisionStayDebugLogger : MonoBehaviour {

	private void OnCollisionStay2D (Collision2D other) {
	}

	private void OnTriggerStay2D (Collider2D other) {
	}
}
