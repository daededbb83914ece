/*
 * Marks a circle in this object's local space that lightning can hit. Child Rigidbody2D pieces are
 * held kinematic until Activate releases them with a random push and spin.
 */
using UnityEngine;
using System;

public class CONTENT_LightningTarget : MonoBehaviour 
{
    public Vector2 Center;
    public float Radius = 2;
    public float ExplodeForce = 100;
    public float ExplodeTorque = 100;

	public void Awake()
	{
        foreach (var r in gameObject.GetComponentsInChildren<Rigidbody2D>())
        {
            r.isKinematic = true;            
        }        
	}

    public bool CheckOverlapping(Vector2 worldPosition)
    {
        // Center and Radius are in local units, so the test circle moves, rotates and scales with
        // the transform; a point exactly on the edge does not count.
        var localOriginPosition = transform.worldToLocalMatrix.MultiplyPoint(worldPosition);

        if(((Vector2)localOriginPosition - Center).sqrMagnitude < Radius * Radius)
        {
            return true;
        }

        return false;
    }

    public void Activate()
    {
        foreach (var r in gameObject.GetComponentsInChildren<Rigidbody2D>())
        {
            r.isKinematic = false;
            r.AddForce(UnityEngine.Random.insideUnitCircle.normalized * ExplodeForce);
            // Lerp from -1 to 1 by a random value gives a torque anywhere within plus or minus
            // ExplodeTorque.
            r.AddTorque(Mathf.Lerp(-1, 1, UnityEngine.Random.value) * ExplodeTorque);
        }
    }
}
