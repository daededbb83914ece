/*
 * Fires the stored trigger on the Animator and returns the given duration unchanged, so the
 * parameterless call returns zero.
 */
using UnityEngine;

public class BasicAnimationAnimator : MonoBehaviour, IBasicAnimation
{
	public Animator animator;
	[HideInInspector]
	public string trigger;

	public float performAnimation()
	{	
		return performAnimation(0f);
	}

	public float performAnimation(float duration)
	{
		if(animator != null && trigger != null)
		{
			animator.SetTrigger(trigger);
		}
		return duration;
	}
}
