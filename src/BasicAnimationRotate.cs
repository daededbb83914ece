/*
 * Rotates every listed transform to the given Euler angles, in world or local space, with each
 * transform getting its own tracked tween. It returns the requested duration.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// An animation script that modifies transform rotation/euler angles.
/// </summary>
public class BasicAnimationRotate : BasicAnimationAbstract
{
	[Header("Values")]
	public Vector3 rotate;
	/// <summary>
	/// Fast takes the shortest way to the target and does not turn past 360 degrees.
	/// </summary>
	public RotateMode mode = RotateMode.Fast;
	public bool useGlobalCoordinates;

	[Header("Affected Transforms")]
	[Tooltip("Transforms whose positions are modified")]
	public List<Transform> transforms = new List<Transform>();

	public override float performAnimation(float duration)
	{
		foreach (Transform transform in transforms)
		{
			if (useGlobalCoordinates)
			{
				addTweener(transform.DORotate(rotate, duration, mode));
			}
			else
			{
				addTweener(transform.DOLocalRotate(rotate, duration, mode));
			}
		}

		// Returns the input duration, so the delay and the loops are not counted.
		return duration;
	}
}
