/*
 * Turns a chain of bones about local z each frame so that end moves toward target, with parallel
 * arrays for per-bone limits. Each bone damps its angle toward closing the gap between its
 * directions to end and to target, optionally blends toward aiming straight at target, and is then
 * clamped to its span. Speeds shrink geometrically along the chain, so the bones processed first
 * move fastest.
 */
using UnityEngine;
using Daltevio;

public class InverseKinematics2D : MonoBehaviour
{
	public float initialBoneAngle;

	public GameObject[] bones;

	public float[] angleSpanLimits;
	public float[] angleLimitCenters;	

	public GameObject end;
	public GameObject target;

	public float speed = 3f;
	public float speedDegradeFactor = 1.0f;
	public float angleSpanLimit = 30f;

	public float lengtheningSpeed = 0.5f;
	public float lengtheningFactorDistance = 10f;
	public float lengtheningTriggerThreshold = 0.2f;
	public float lengtheningSpeedDegradeFactor = 0.9f;
	
	public virtual void Start()
	{
		// Bones, angleSpanLimits and angleLimitCenters are reversed together, and missing entries
		// fall back to angleSpanLimit and 0.
		System.Array.Reverse(bones);
		System.Array.Reverse(angleSpanLimits);
		System.Array.Reverse(angleLimitCenters);
	}
	
	float getAngleLimitForIndex(int index)
	{
		if (index < angleSpanLimits.Length)
		{
			return angleSpanLimits[index];
		}

		return angleSpanLimit;
	}

	float getCenterAngleForIndex(int index)
	{
		if (index < angleLimitCenters.Length)
			return angleLimitCenters[index];
		return 0f;
	}

	void Update()
	{	
		if (target && end)
		{
			float distance = 0.0f;
			float triggerALAtSquare = 0.0f;
			float lengthWeighting = 0.0f;

			float baseSpeed = speed;

			float baseLengtheningSpeed = lengtheningSpeed;

			int i = 0;


			// The weight divides the squared distance by lengtheningFactorDistance: a distance of
			// 2 with a factor of 10 gives 4 / 10 = 0.4, and the weight saturates at 1.
			if (lengtheningSpeed > 0.0001f)
			{
				// Lengthening enabled, use the wanted distance for all calculations, blending between both algorithms
				distance = (end.transform.position - target.transform.position).sqrMagnitude;
				triggerALAtSquare = lengtheningTriggerThreshold * lengtheningTriggerThreshold;

				if (distance > triggerALAtSquare)
				{
					lengthWeighting = Mathf.Clamp(distance / lengtheningFactorDistance, 0.0f, 1.0f);
				}
			}

			foreach (GameObject current in bones)
			{
				float wantedBoneAngle = Daltevio.TBMath.angleBetweenObjects(current, end);
				float wantedAngle = Daltevio.TBMath.angleBetweenObjects(current, target);			
				float angleDifference = wantedAngle - wantedBoneAngle;

				float currentAngle = current.transform.localRotation.eulerAngles.z;
				float destinationAngle = Daltevio.TBMath.dampenAngleTowards(currentAngle, currentAngle + angleDifference, Time.deltaTime, baseSpeed);
			
				// Idea was, try to lengthen by rotating towards target at a slower rate, blending between the original IK and wanted distance algorithm
				if (lengthWeighting != 0.0f)
				{
					Vector3 targetPos = target.transform.position;
					if (current.transform.parent != null)
					{
						targetPos = current.transform.parent.InverseTransformPoint(targetPos);
					}
					targetPos -= current.transform.localPosition;
						
					// Multiply by weighting based on distance to respect button speed
					wantedAngle = Daltevio.TBMath.angleOfVector(targetPos) - initialBoneAngle;
					// The pull scales with the weight, initialBoneAngle is subtracted for every
					// bone alike, and the speed then decays: 0.5 with a factor of 0.9 gives 0.5,
					// 0.45 and 0.405.
					destinationAngle = Daltevio.TBMath.dampenAngleTowards(destinationAngle, wantedAngle, Time.deltaTime, baseLengtheningSpeed * lengthWeighting);

					// Creates slow Lerping
					baseLengtheningSpeed *= lengtheningSpeedDegradeFactor;
				}
				
				//clamping between limit values
				destinationAngle = clampAngle(destinationAngle, i);

				// i increments after the call, so the first bone uses index 0 in both clampAngle
				// and applyRotation.
				applyRotation(current, destinationAngle, i++);

				// With speed 3 and a factor of 0.5, successive bones damp at 3, 1.5 and 0.75.
				baseSpeed *= speedDegradeFactor;
			}
		}	
	}

	protected virtual void applyRotation(GameObject obj, float angle, int index)
	{
		obj.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
	}

	/// <summary>
	/// New clamping based on Center/(Min/Max) angle
	/// </summary>
	private float clampAngle(float angle, int index)
	{		
		// The gate reads the shared angleSpanLimit, so when it is 360 or more no bone is clamped,
		// even if angleSpanLimits holds smaller values.
		if (angleSpanLimit < 360f)
		{	
			float centerAngle = getCenterAngleForIndex (index);
			float limit = getAngleLimitForIndex (index);

			float smallestAngFromCenter = Daltevio.TBMath.smallestAngle (angle, centerAngle);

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
}
