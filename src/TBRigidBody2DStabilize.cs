/*
 * Keeps a Rigidbody2D near a target tilt by adding a restoring torque each physics step. When
 * matchAngleOfTerrain is set, the tilt can be taken relative to the slope below. Start caches the
 * layer and render bounds, and OnEnable and OnDisable scale angular drag up and back by the same
 * factor. FixedUpdate raycasts, updates terrainNormal, then applies the torque and an impulse.
 */
using System;
using Daltevio;
using UnityEngine;

public class TBRigidBody2DStabilize : MonoBehaviour
{
    [NonSerialized]
    public Vector2 terrainNormal = Vector2.up;
    public float stability = 0.3f;
	public float targetAngle = 0f;
	public float speed = 2f;
	public float forceAppliedWhenTorqued = 100f;
	public string terrainLayer = "Terrain";
	public float stabilityMultiplier = 1f;
	public bool matchAngleOfTerrain = false;
	
	// Private
	private int _cachedLayer;
	private Vector3 _side;
	private float _bottom;
	private float _offsetAngle = 0;
	private Rigidbody2D _rigidbody;

	void Start ()
	{
		_cachedLayer = LayerMask.NameToLayer(terrainLayer);
		Bounds bounds = TBMeasuring.worldBoundsOfRenderers(gameObject);
		// Half the render width offsets the two slope rays to the left and right edges. The full
		// height is the length of the ground-check ray.
		_side = new Vector3(bounds.extents.x, 0);
		_bottom = bounds.size.y;
	}

	void OnEnable ()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		_rigidbody.angularDrag *= 60;
	}

	void OnDisable ()
	{
		_rigidbody.angularDrag /= 60;
	}

	void FixedUpdate ()
	{
        RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, _bottom, 1<<_cachedLayer);
        if (hit.collider != null && matchAngleOfTerrain)
        {
            RaycastHit2D rightHit = Physics2D.Raycast(transform.position + _side, -Vector2.up, 1500, 1 << _cachedLayer);
            RaycastHit2D leftHit = Physics2D.Raycast(transform.position - _side, -Vector2.up, 1500, 1 << _cachedLayer);
            if (rightHit.collider != null || leftHit.collider != null)
            {
                Vector2 normal = Vector2.zero;

                if (rightHit.collider != null)
                    normal += rightHit.normal;

                if (leftHit.collider != null)
                    normal += leftHit.normal;
                
                Vector2 diff = normal - terrainNormal;
                // Eases terrainNormal toward the unnormalized sum of hit normals at a rate of 3
                // per second rather than snapping to it.
                terrainNormal += diff * Time.fixedDeltaTime * 3;
                Quaternion targetRotation = Quaternion.FromToRotation(Vector3.up, terrainNormal);
                _offsetAngle = targetRotation.eulerAngles.z;
            }
        }

		float currentAngle = Mathf.Atan2(transform.up.x, transform.up.y);
		float angleOff = currentAngle - GetComponent<Rigidbody2D>().angularVelocity * stability / (speed*stabilityMultiplier);
		// h is the sine of the angle error. A 30 degree counterclockwise tilt with target 0 and no
		// spin gives currentAngle about -0.52 radians, h -0.5, and a clockwise torque of half of
		// speed times stabilityMultiplier.
		float h = Mathf.Sin(angleOff + (_offsetAngle+targetAngle) * Mathf.Deg2Rad);
		_rigidbody.AddTorque(h * speed * stabilityMultiplier);
		// The impulse uses the same h, so its direction along the normal flips with the error's
		// sign.
		_rigidbody.AddForce(-terrainNormal * (forceAppliedWhenTorqued * h), ForceMode2D.Impulse);
	}

    private void OnDrawGizmos()
    {
        if (matchAngleOfTerrain)
        {
            Gizmos.color = Color.magenta;

            Vector3 dir = terrainNormal * 6;
            Gizmos.DrawLine(transform.position, transform.position + dir);
        }
    }
}
