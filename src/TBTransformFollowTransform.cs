/*
 * Makes follower trail following with a per-axis dead zone: an axis moves only once the target is
 * farther than ignoreDistance, and then only until the target sits at the zone's edge. The target
 * point is clamped to bounds on x and y and approached with SmoothDamp, whose velocity carries
 * over between frames in _velocity.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class TBTransformFollowTransform : MonoBehaviour
{
	private Vector3 _velocity = Vector3.zero;
	public Transform following;
	public Transform follower;
	public Vector3 ignoreDistance;
	public float speed = 0.5f;
	public bool ignoreX;
	public bool ignoreY;
	public bool ignoreZ = true;
	/// <summary>
	/// The default infinite size puts min and max at negative and positive infinity, so nothing is
	/// clamped.
	/// </summary>
	public Bounds bounds = new Bounds(Vector3.zero, Vector3.one * float.PositiveInfinity);

	private void Update()
	{
		if(follower == null || following == null) return;
		
		var distance = follower.position;
		var f = following.position;
		
		var xInRange = false;
		var yInRange = false;
		var zInRange = false;

		// Inside the dead zone, or on an ignored axis, the target keeps the follower's value.
		// Otherwise it stops ignoreDistance short, e.g. zone 1, follower 0 and target 3 give 2.
		if (this.ignoreX || (xInRange = Mathf.Abs(f.x - distance.x) < ignoreDistance.x))
        {
            f.x = distance.x;
        }
        else if (!xInRange)
        {
            if (distance.x > f.x)
            {
                f.x += ignoreDistance.x;
            }
            else
            {
                f.x -= ignoreDistance.x;
            }
        }

        if (this.ignoreY || (yInRange = Mathf.Abs(f.y - distance.y) < ignoreDistance.y))
        {
            f.y = distance.y;
        }
        else if (!yInRange)
        {
            if (distance.y > f.y)
            {
                f.y += ignoreDistance.y;
            }
            else
            {
                f.y -= ignoreDistance.y;
            }
        }
        
        if (this.ignoreZ || (zInRange = Mathf.Abs(f.z - distance.z) < ignoreDistance.z))
        {
            f.z = distance.z;
        }
        else if (!zInRange)
        {
            if (distance.z > f.z)
            {
                f.z += ignoreDistance.z;
            }
            else
            {
                f.z -= ignoreDistance.z;
            }
        }

        // speed is SmoothDamp's smoothing time, so larger values follow more slowly.
        follower.position = Vector3.SmoothDamp(follower.position, boundPosition(f), ref _velocity, speed);
	}

	/// <summary>
	/// Only x and y are clamped; z passes through unchanged.
	/// </summary>
	private Vector3 boundPosition(Vector3 pos) {
		var min = bounds.min;
		var max = bounds.max;
		pos.x = Mathf.Clamp(pos.x, min.x, max.x);
		pos.y = Mathf.Clamp(pos.y, min.y, max.y);
		return pos;
	}

	private void OnDrawGizmos()
	{
		if(follower != null) {
			var p = follower.position;
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireCube(p, ignoreDistance * 2);
		}
	}
}
