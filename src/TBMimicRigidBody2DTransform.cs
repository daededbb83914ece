using UnityEngine;

// Sometimes you need a transform in game to match the exact position
// and rotation of a GameObject that has a RigidBody2D. This is because
// rigid bodies have some physics-y properties that, while realistic,
// don't always produce the desired result. For example, you may want
// to position an object on the edge of a hill using the RigidBody so
// that gravity will naturally pull it down the hill out of a cannon.
// With TBMimicRigidBody2DTransform, you can parent a different object to
// that main object, and have the in-game position and rotation & scale follow
// that of the rigid body.

public class TBMimicRigidBody2DTransform : MonoBehaviour
{
	public Rigidbody2D body;
	public Transform monitorTransform;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	}

	void LateUpdate ()
	{
		Vector3 rotationInEuler = body.transform.localRotation.eulerAngles;

		if (monitorTransform.localScale.x < 0)
		{
			rotationInEuler.z = -body.rotation;
		}
		else
		{
			rotationInEuler.z = body.rotation;
		}

		transform.localRotation = Quaternion.Euler(rotationInEuler);
		transform.localPosition = body.transform.localPosition;
	}

	#region Public API

	public void aboutToFlip()
	{
		transform.rotation = body.transform.rotation;
		transform.position = body.transform.position;
	}

	#endregion
}
