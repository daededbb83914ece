/*
 * Turns each bone of a chain about local z every update so that end swings toward target. Each
 * bone damps its angle toward closing the gap between its directions to end and to target. With
 * lengthening on and end beyond the threshold, the result is further damped toward aiming the bone
 * at target, then clamped to its span. Start reverses the list once, so play mode runs from the
 * last inspector entry, while edit-mode calls, where Start has not run, use inspector order.
 */
using UnityEngine;
using System.Collections.Generic;
using Daltevio;

public class AdvancedInverseKinematics2D : MonoBehaviour
{
	[System.Serializable]
	public class IKBoneInfo
	{
		[Header("Transform to rotate")]
		public Transform bone;
		/// <summary>
		/// The allowed range is angleSpanCenter ± angleSpanLimit in local degrees; a limit of 360
		/// or more turns clamping off.
		/// </summary>
		public float angleSpanCenter;
		[Header("Angle of the bone that gives the maximum reach")]
		public float maximumLengthBoneAngle;
		
		[Header("Limits")]
		public float angleSpanLimit = 360f;		
		[Header("Speed of motion")]
		public float speed = 3f;

		[Header("Speed of lengthening")]
		public float lengtheningSpeed = 0.5f;

		public IKBoneInfo()
		{
			speed = 3f;
			angleSpanLimit = 360f;
			angleSpanCenter = 0f;
			maximumLengthBoneAngle = 0f;
			lengtheningSpeed = 0.5f;
		}

	}

	[Header("The tip of of the IK joint that wants to match the target")]
	public Transform end;

	[Header("The target to try and hit")]
	public Transform target;
	
	[Header("List of bones")]
	public List<IKBoneInfo> bones = new List<IKBoneInfo>();
	
	[Header("Whether to used lengthening algorithm")]
	public bool lengtheningEnabled = false;
	public float lengtheningTriggerThreshold = 0.2f;
	
	
    [Header("Editor Drawing")]
    public float drawingSize = 0.3f;
    public float handleSize = 0.3f;
	
	
	public virtual void Start()
	{
		bones.Reverse();
	}
	
    private void Update() 
	{
        Update(Time.deltaTime);
    }


	public void Update(float dt)
	{
		if (target && end)
		{
			float distance = 0.0f;
			float triggerALAtSquare = 0.0f;
			bool lengthenInit = false;

			if (lengtheningEnabled)
			{
				// Squared distances avoid a square root: a threshold of 0.2 becomes 0.04, so an
				// end 0.3 away (0.09) enables lengthening for every bone in this call.
				distance = (end.transform.position - target.transform.position).sqrMagnitude;
				triggerALAtSquare = lengtheningTriggerThreshold * lengtheningTriggerThreshold;
				lengthenInit = (distance > triggerALAtSquare);
			}

			for (int i = 0; i < bones.Count; i++)
			{
				IKBoneInfo info = bones[i];

				float wantedBoneAngle = TBMath.angleBetweenVectors(info.bone.position, end.position);
				float wantedAngle = TBMath.angleBetweenVectors(info.bone.position, target.position);
				float angleDifference = wantedAngle - wantedBoneAngle;

				// Local z from eulerAngles lies in 0 to 360; only angleDifference matters, since
				// the goal is the current angle plus that gap.
				float currentAngle = info.bone.localRotation.eulerAngles.z;
				float destinationAngle = TBMath.dampenAngleTowards(currentAngle, currentAngle + angleDifference, dt, info.speed);

				// Idea was, try to lengthen by rotating towards target at a slower rate, blending between the original IK and wanted distance algorithm
				if (lengthenInit)
				{
					Vector3 targetPos = target.transform.position;
					if (info.bone.parent != null)
					{
						// This puts the target in the parent's space and subtracts the bone's
						// local position, giving the offset from the bone's pivot in the frame
						// where localRotation is measured.
						targetPos = info.bone.parent.InverseTransformPoint(targetPos);
					}
					targetPos -= info.bone.localPosition;

					wantedAngle = TBMath.angleOfVector(targetPos) - info.maximumLengthBoneAngle;
					// Damping starts from the regular result, so this blends both moves at
					// lengtheningSpeed.
					destinationAngle = TBMath.dampenAngleTowards(destinationAngle, wantedAngle, dt, info.lengtheningSpeed);
				}

				//clamping between limit values
				destinationAngle = clampAngle(destinationAngle, info);
				applyRotation(info, destinationAngle);
			}
		}
	}

	protected virtual void applyRotation(IKBoneInfo obj, float angle)
	{
		obj.bone.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
	}

	/// <summary>
	/// New clamping based on Center/(Min/Max) angle
	/// </summary>
	float clampAngle(float angle, IKBoneInfo info)
	{		
		if(info.angleSpanLimit < 360f)
		{	
			float centerAngle = info.angleSpanCenter;
			float limit = info.angleSpanLimit;

			float smallestAngFromCenter = TBMath.smallestAngle (angle, centerAngle);

			// Outside the span the angle snaps to a bound: with center 0 and limit 30, an offset
			// of 45 gives -30 and an offset of -45 gives 30.
			if (smallestAngFromCenter > limit)
			{
				angle = centerAngle - limit;
			} 
			else if (smallestAngFromCenter < -limit)
			{
				angle = centerAngle + limit;
			}	
		}
		
		return angle;
	}

	private void OnDrawGizmos()
	{
		for (int i = 0;i < bones.Count;i++)
		{
			IKBoneInfo bone = bones[i];

			if (bone.bone != null)
			{
				Vector3 center = bone.bone.position;
				float theta = bone.angleSpanCenter;
				
				// The lines use the parent's space, or world space for a bone without a parent; magenta
				// marks the span's center and yellow its two bounds.
				Matrix4x4 toWorld = bone.bone.parent != null ? bone.bone.parent.localToWorldMatrix : Matrix4x4.identity;
				var point1 = toWorld.MultiplyVector((Vector3)TBMath.vectorForAngle(theta)) * drawingSize;
				
				var point2 = toWorld.MultiplyVector((Vector3)TBMath.vectorForAngle(theta + bone.angleSpanLimit)) * drawingSize;
				
				var point3 = toWorld.MultiplyVector((Vector3)TBMath.vectorForAngle(theta - bone.angleSpanLimit)) * drawingSize;
				
				Gizmos.color = Color.magenta;
				Gizmos.DrawLine(center, center + point1);
				
				
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(center, center + point2);
				Gizmos.DrawLine(center, center + point3);
			}
		}
	}
}
