/*
 * Tweens every transform in the list toward one shared target scale through DOTween and registers
 * each tweener with the base class. It returns the duration unchanged. killAnimations stops only
 * the tweens it tagged here.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

public class BasicAnimationScale : BasicAnimationAbstract {
	[Header("Values")]
	public Vector3 scale;					// Target scale.

	[Header("Affected Transforms")]
	[Tooltip("Transforms whose scales are modified")]
	public List<Transform> transforms = new List<Transform>();		// Affected transforms.

	public override float performAnimation (float duration) {
		foreach (Transform thisTransform in transforms) {
			// Animate.
			string id = "scale" + GetInstanceID() + "_" + thisTransform.GetHashCode();
			addTweener( thisTransform.DOScale(scale, duration).SetId(id) ); 
		}

		return duration;
	}

	public override void killAnimations ()
	{
		// NOTE: Don't touch tweens this does not control.
		foreach (Transform thisTransform in transforms) {
			// The id is rebuilt exactly as in performAnimation, and passing true completes each
			// tween so the target scale stays applied.
			DOTween.Kill("scale" + GetInstanceID() + "_" + thisTransform.GetHashCode(), true);
		}

		base.killAnimations ();
	}
}
