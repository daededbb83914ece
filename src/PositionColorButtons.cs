/*
 * Lets a press or pan slide across theme colour buttons, activating each one the touch reaches.
 * Press and pan start forget the last button; each point is tested with a 0.1 circle against
 * buttonLayers, and release or pan end deactivates the last button activated.
 */
using UnityEngine;
using TouchScript.Gestures;
using Daltevio;
using TouchScript.Gestures.Simple;
using DG.Tweening;

public class PositionColorButtons : MonoBehaviour {
	
	public Camera onCamera;

	[HideInInspector]
	public System.Collections.Generic.List<TBRelativePositioning> colors = new System.Collections.Generic.List<TBRelativePositioning>();

	[Header("Information for OnPan")]
	public LayerMask buttonLayers;
	Collider2D _previousCollider;
	public float margin = .1f;
	public float buttonScale = .5f;
	
	void OnPanStart (SimplePanGesture gesture) {
		_previousCollider = null;
		hit(gesture.WorldTransformCenter);
	}

	void OnPan (SimplePanGesture gesture) {
		hit(gesture.WorldTransformCenter);
	}

	void OnPanComplete (SimplePanGesture gesture) {
		release();
	}

	void OnPress (PressGesture gesture)  {
		_previousCollider = null;
		hit(onCamera.ScreenToWorldPoint(gesture.ScreenPosition));
	}

	void OnRelease (ReleaseGesture gesture) {
		release();
	}

	void hit (Vector3 pt) {
		Collider2D c = Physics2D.OverlapCircle(pt, .1f, buttonLayers);
		// Skipping the remembered collider stops repeat activation while the touch stays on one
		// button; the old one is released before the new one is remembered.
		if (c != null && c != _previousCollider) {
			var change = c.GetComponent<ThemeChangeButton>();
			if (change != null) {
				change.activate();
				release();
				_previousCollider = c;
			}
		}
	}

	void release () {
		if (_previousCollider != null) {
			_previousCollider.GetComponent<ThemeChangeButton>().deactivate();
		}
	}
}
