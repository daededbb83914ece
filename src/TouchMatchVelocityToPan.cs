/*
 * While a pan is active, each physics step eases the body's velocity toward the distance moved
 * since the last step, by a factor of min(1, deltaTime × filter). For example, filter 20 at a 0.02
 * s step gives 0.4. Ending the pan zeroes the velocity.
 */
using UnityEngine;

public class TouchMatchVelocityToPan : MonoBehaviour 
{
	public Rigidbody2D body;
	public float filter = 20f;
	private bool _panning;
	private Vector3 _previous;

	void OnPanStart (TouchScript.Gestures.Simple.SimplePanGesture gesture)
	{
		_panning = true;
		_previous = transform.position;
	}

	void OnPan (TouchScript.Gestures.Simple.SimplePanGesture gesture)
	{
	}

	void OnPanComplete (TouchScript.Gestures.Simple.SimplePanGesture gesture)
	{
		_panning = false;
		body.velocity = Vector2.zero;
	}

	void FixedUpdate ()
	{
		if (_panning) {
			Vector3 current = transform.position;
			Vector2 dt = (Vector2)(current - _previous);
			body.velocity = body.velocity + (dt - body.velocity) * Mathf.Min (1f, Time.deltaTime * filter);
			_previous = current;
		}
	}
}
