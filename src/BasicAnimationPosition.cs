/*
 * Moves every listed transform to one target position, in world or local space, with each
 * transform getting its own tracked tween. It returns the requested duration.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// An animation script that can modify the position of transforms
/// </summary>
public class BasicAnimationPosition : BasicAnimationAbstract
{
	[Header("Values")]
	public Vector3 position;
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
				addTweener(transform.DOMove(position, duration));
			}
			else
			{
				addTweener(transform.DOLocalMove(position, duration));
			}
		}

		// Returns the input duration rather than the tween durations, so the delay and the loops
		// are not counted.
		return duration;
	}
}
