/*
 * Plays a short three-step jiggle on a visual when tapped: it moves or rotates one way, swings to
 * the opposite side, then settles at zero. Distance, timing and direction are randomized on each
 * tap. Each step starts from the previous step's OnComplete callback, so the steps always run in
 * order.
 */
using UnityEngine;
using DG.Tweening;

public class AnimateJiggleAction : AbstractTapAction 
{
	public enum JumpMode
	{
		MoveUpDown,
		MoveLeftRight,
		Rotate
	}
	public GameObject visual;
	public JumpMode jumpMode;
	public bool randomizeJumpMode;
	[HideUnlessAttributeEnum("jumpMode", "Rotate")]
	public float minAngle;
	[HideUnlessAttributeEnum("jumpMode", "Rotate")]
	public float maxAngle;
	public float maxMovement = .3f;
	public float minMovement = .1f;

	public float maxSpeedScalar = 1f;
	public float minSpeedScalar = 1f;
	
	public void Awake()
	{
		// With no separate visual assigned, this object itself is animated.
		if(visual == null)
		{
			visual = gameObject;
		}
	}

	public override void actionOnTap ()
	{
		// Kills running tweens without completing them, so their OnComplete chains never fire. A
		// quick re-tap therefore restarts the jiggle instead of stacking tweens.
		visual.transform.DOKill(false);
		float maxMoveToSelect = Random.Range(minMovement, maxMovement);
		// The bound is itself random, so movement lies in [-bound, bound]. For example, a bound of
		// 0.2 may give -0.15. The direction multiplier then flips the sign again at random.
		float movement = Random.Range(-1f*maxMoveToSelect, maxMoveToSelect);
		// speed scales the 0.4, 0.3 and 0.3 second step durations, so a speed of 1 gives a
		// 1-second jiggle in total.
		float speed = Random.Range(minSpeedScalar, maxSpeedScalar);
		float direction = Random.value > 0.5f ? 1f : -1f;
		if(randomizeJumpMode)
		{
			// Randomizing never picks Rotate, and it overwrites the stored jumpMode.
			jumpMode = Random.value > 0.5f? JumpMode.MoveLeftRight : JumpMode.MoveUpDown;
		}

		if(jumpMode == JumpMode.MoveUpDown)
		{
			// Targets are absolute local coordinates, so the visual ends at local 0, not at a
			// nonzero starting offset.
			visual.transform.DOLocalMoveY(direction*movement, 0.4f*speed, false).SetEase(Ease.InSine).OnComplete(delegate {
				visual.transform.DOLocalMoveY(-1f*direction*movement, 0.3f*speed, false).SetEase(Ease.InSine).OnComplete(delegate {
					visual.transform.DOLocalMoveY(0f, 0.3f*speed, false).SetEase(Ease.InSine);
				});
			});
		}
		else if(jumpMode == JumpMode.MoveLeftRight)
		{
			visual.transform.DOLocalMoveX(direction*movement, 0.4f*speed, false).SetEase(Ease.InSine).OnComplete(delegate {
				visual.transform.DOLocalMoveX(-1f*direction*movement, 0.3f*speed, false).SetEase(Ease.InSine).OnComplete(delegate {
					visual.transform.DOLocalMoveX(0f, 0.3f*speed, false).SetEase(Ease.InSine);
				});
			});
		}
		else if(jumpMode == JumpMode.Rotate)
		{
			float angle = Random.Range(minAngle, maxAngle);
			Vector3 angleVec = new Vector3(0f, 0f, angle * direction);
			Vector3 oppoAngle = new Vector3(0f, 0f, angle*direction*-1f);
			visual.transform.DOLocalRotate(angleVec, 0.4f*speed, RotateMode.Fast).SetEase(Ease.InSine).OnComplete(delegate {
				visual.transform.DOLocalRotate(oppoAngle, 0.3f*speed, RotateMode.Fast).SetEase(Ease.InSine).OnComplete(delegate {
					visual.transform.DOLocalRotate(Vector3.zero, 0.3f*speed, RotateMode.Fast).SetEase(Ease.InSine);
				});
			});
		}
	}
	
}
