/*
 * Broadcasts through a static delegate when this object's renderer enters or leaves any camera's
 * view, passing the GameObject and true or false.
 */
using UnityEngine;

public class OnRendererVisibleEvent : MonoBehaviour {
	
	public delegate void TargetVisibilityEvent(GameObject target, bool becameVisible);
	public static TargetVisibilityEvent TargetVisiblityChanged;
	
	public void OnBecameVisible () {
		if (TargetVisiblityChanged != null) {
			TargetVisiblityChanged(gameObject, true);
		}
	}
	
	public void OnBecameInvisible () {
		if (TargetVisiblityChanged != null) {
			TargetVisiblityChanged (gameObject, false);
		}
	}
}
