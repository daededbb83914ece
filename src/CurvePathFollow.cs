using UnityEngine;

// NOTE: This script only allows one path assignment.

public class CurvePathFollow : MonoBehaviour {
	public CurvePath	path;

	float		_timer;
	float		_inverseDuration;
	float 		_t;

	public	float	duration = 5.0f;
	public	bool	dampenMotion = true;
	public	float	dampenMix = 20.0f;

	void Awake () {
		_inverseDuration = 1.0f / duration;
	}
	
	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;

		// Move!
		_timer += dt;
		while (_timer > duration) {
			_timer -= duration;
		}
		_t = _timer * _inverseDuration;

		updateMotionsWithSpline (path.spline, _t, dt);
	}

	// Return the current normalized time of the object. Useful for getting drivers.
	public float normalizedTime() {
		return _t;
	}

	// Modify the motion of the object based on the spline.
	void updateMotionsWithSpline(TBDynamic2DSpline spline, float t, float dt) {
		if (spline != null) {
			Vector2 tangent = spline.Interp (t);

			if (dampenMotion) {
				Vector2 currentMotion = (Vector2)transform.localPosition;
				Vector2 diff = tangent - currentMotion;

				float motionDt = Mathf.Min (dt * dampenMix, 1.0f);

				transform.localPosition = currentMotion + diff * motionDt;
			} else {
				transform.localPosition = tangent;
			}
		}
	}	
}
