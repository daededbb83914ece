/*
 * Holds two rigidbodies together at a shared point by computing and applying velocity impulses
 * itself each physics step. FixedUpdate caches mass data for the connected body. preStep then
 * computes anchor offsets, an inverted 2x2 effective-mass matrix and a position-correction bias.
 * applyImpulse turns the relative anchor velocity into equal and opposite impulses on the two
 * bodies. preStep must come first, because applyImpulse reads the r1, r2, k, bias and jAcc it
 * writes. Nothing runs while connectedBody is null.
 */
using UnityEngine;

// This is basically a HelperObject that *only* adds the PivotJoint functionality
// to a game object.

[RequireComponent (typeof(Rigidbody2D))]
public class TBPivotJoint2D : MonoBehaviour
{
    public Vector2 anchor = Vector2.zero;
    public Vector2 connectedAnchor = Vector2.zero;
    public Rigidbody2D connectedBody;
    public float maxForce = float.MaxValue;
    /// <summary>
    /// Fraction of anchor separation left uncorrected after one second. The default, 0.9 to the
    /// 60th, is about 0.0018.
    /// </summary>
    public float errorBias = Mathf.Pow(0.9f, 60f);
    public float maxBias = float.MaxValue;

    Vector2 r1, r2;
    Vector4 k;
    Vector2 jAcc = Vector2.zero;
    Vector2 bias = Vector2.zero;

	/// <summary>
	/// Inverse mass and inertia are captured at construction, so later mass changes are unseen
	/// until the wrapper is rebuilt. Kinematic bodies get inverse mass 0 and are immovable in the
	/// solver.
	/// </summary>
	class TBBody2D { 
		public Rigidbody2D body;
		public float m_inv, i_inv;
		public TBBody2D(Rigidbody2D body) 
		{ 
			this.body = body;
			if(body.mass <= 0){ 
				m_inv = float.MaxValue; 
			}else if(body.isKinematic){ 
				m_inv = 0f; 
			}else{ 
				m_inv = 1f / body.mass; 
			}
			
			// Assume that any body with 0 inertia is a particle. without this, vehicle 
			// turret joints will drastically reduce in power as their inertia in unity 
			// shoots towards infinity as they get closer to the position of the chassis.
			if(body.inertia <= 0){ 
				i_inv = 0f; 
			}else{ 
				i_inv = 1f / body.inertia; 
			}
		} 
	}

	TBBody2D body_a, body_b;

	void Start()
	{
		body_a = new TBBody2D(GetComponent<Rigidbody2D>());
	}

	void FixedUpdate()
	{
		if(connectedBody != null){
			if(body_b == null || body_b.body != connectedBody)
			{
				body_b = new TBBody2D(connectedBody);
			}
			
			float dt = Time.fixedDeltaTime;
			preStep(dt);
			applyImpulse(dt);
		}
	}

	void OnDrawGizmos()
	{
		if(connectedBody)
		{
			Vector3 a = transform.TransformPoint(anchor);
			Vector3 b = connectedBody.transform.TransformPoint(connectedAnchor);
			Vector3 cc = transform.position;
			a.z = b.z = cc.z - 1f;
			Gizmos.color = new Color(0f, 0.8f, .0f);
			Gizmos.DrawLine(a, b);
		}
	}

	#region Joint solver

	private void preStep(float dt) {
        Rigidbody2D A = body_a.body;
        Rigidbody2D B = body_b.body;
		
		//needs -r1,-r2 when rotating
		r1 = Daltevio.TBMath.vectorRotate(anchor, A.transform.rotation * Vector3.right);
		r2 = Daltevio.TBMath.vectorRotate(connectedAnchor, B.transform.rotation * Vector3.right);
		Vector2 p1 = A.worldCenterOfMass;
		Vector2 p2 = B.worldCenterOfMass;
		// Moves each offset from the transform origin to the center of mass, about which
		// velocities and k are taken.
		r1 += (Vector2)A.transform.position - p1;
		r2 += (Vector2)B.transform.position - p2;

		//NOTE: 
		//k = k[0] k[2]
		//    k[1] k[3]
		k = k_tensor(body_a, body_b, r1, r2);
		
		Vector2 error = p2+r2-(p1+r1);
		// jAcc restarts at zero each step, so the maxForce clamp limits a single step's impulse.
		jAcc = Vector2.zero;

		// Targets a velocity that removes bias_coef of the error per step. With the default
		// errorBias and dt 0.02, bias_coef is 1 minus 0.9 to the 1.2, about 0.12. An error of 0.1
		// units then asks for about 0.6 units per second toward closing it, capped by maxBias.
		bias = Vector2.ClampMagnitude(error * -bias_coef(errorBias, dt) / dt, maxBias);
    }

    private void applyImpulse(float dt) {
        Rigidbody2D A = body_a.body;
        Rigidbody2D B = body_b.body;
        
        Vector2 vr = relative_velocity(A, B, r1, r2);
        Vector2 j = Vector4Transform(k, bias - vr);
        Vector2 j_old = jAcc;
        // Clamping the running total to maxForce times dt and applying only the change keeps each
        // step's total impulse within that limit.
        jAcc = Vector2.ClampMagnitude(jAcc + j, maxForce * dt);
        j = jAcc - j_old;
        
        apply_impulses(body_a, body_b, r1, r2, j);
    }

	#endregion

	#region Physics Calculations

	Vector2 relative_velocity(Rigidbody2D a, Rigidbody2D b, Vector2 r1, Vector2 r2){
		// degrees to radians
		Vector2 velA = a.velocity + Vector2Perp(r1) * a.angularVelocity * 0.017453292f;
		Vector2 velB = b.velocity + Vector2Perp(r2) * b.angularVelocity * 0.017453292f;
		return (velB-velA);
	}

	/// <summary>
	/// Builds the matrix mapping an anchor impulse to relative velocity and returns its inverse as
	/// (row 1, row 2), matching Vector4Transform. For two unit masses with zero inertia it is twice
	/// the identity, so the inverse halves the velocity error. A zero determinant gives an all-zero
	/// inverse and no impulse.
	/// </summary>
	Vector4 k_tensor(TBBody2D a, TBBody2D b, Vector2 r1, Vector2 r2){
		float m_sum = a.m_inv + b.m_inv;
		
		// start with I*m_sum
		float k11 = m_sum, k12 = 0f;
		float k21 = 0f, k22 = m_sum;
		
		// add the influence from r1
		float i_sum = a.i_inv;
		float r1xsq =  r1.x * r1.x * i_sum;
		float r1ysq =  r1.y * r1.y * i_sum;
		float r1nxy = -r1.x * r1.y * i_sum;
		k11 += r1ysq; k12 += r1nxy;
		k21 += r1nxy; k22 += r1xsq;
		
		// add the influnce from r2
		i_sum = b.i_inv;
		float r2xsq =  r2.x * r2.x * i_sum;
		float r2ysq =  r2.y * r2.y * i_sum;
		float r2nxy = -r2.x * r2.y * i_sum;
		k11 += r2ysq; k12 += r2nxy;
		k21 += r2nxy; k22 += r2xsq;
		
		// invert
		float det = k11*k22 - k12*k21;
		float det_inv = 0f;
		if(det != 0) {det_inv = 1f/det;}
		
		return new Vector4(k22*det_inv, -k12*det_inv, -k21*det_inv, k11*det_inv);
	}
	
	void apply_impulse(TBBody2D body, Vector2 j, Vector2 r) {
		Rigidbody2D body2 = body.body;
        if(!body2.isKinematic)
        {
		    body2.velocity += j * body.m_inv;
		    // Kinematic bodies are skipped. The angular change is in radians and is converted to
		    // Unity's degrees.
		    body2.angularVelocity += (body.i_inv * Vector2Cross(r, j) * 57.29578f);
        }
	}
	
	void apply_impulses(TBBody2D a, TBBody2D b, Vector2 r1, Vector2 r2, Vector2 j){
		apply_impulse(a,  j * -1f, r1);
		apply_impulse(b,  j, r2);
    }
	Vector2 Vector2Perp(Vector2 v){
		return new Vector2(-v.y, v.x);
	}
	float bias_coef(float errorBias, float dt) { 
		return 1f-Mathf.Pow(errorBias, dt); 
	}
	float Vector2Cross(Vector2 v1, Vector2 v2){
		return v1.x * v2.y - v1.y * v2.x;
	}
	Vector2 Vector4Transform( Vector4 m, Vector2 v){
		return new Vector2(v.x * m.x + v.y * m.y, v.x * m.z + v.y * m.w);
	}

	#endregion
}
