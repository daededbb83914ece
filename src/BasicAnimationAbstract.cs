/*
 * Base for tweened animations: it holds the shared timing settings and tracks every tween it
 * creates. Subclasses override performAnimation(float) to build DOTween tweens and pass each one
 * through addTweener, which applies delay, easing and loops and registers the tween. The
 * parameterless overload picks a randomised duration, OnEnable can start it automatically, and
 * killAnimations kills everything still tracked.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Abstract class for all the Basic Animations
/// </summary>
public class BasicAnimationAbstract : MonoBehaviour, IBasicAnimation
{
	[Header("General Options")]
	public bool animateOnEnable;
	[Tooltip("Delay that will be used when animating")]
	public float delay;
	public float delayVariation;
	public float defaultDurationVariation;

	[Tooltip("Restart: When a loop ends it will restart from the beginning.\n\nYoyo: When a loop ends it will play backwards until it completes another loop, then forward again, then backwards again, and so on and on and on.\n\nIncremental: Each time a loop ends the difference between its endValue and its startValue will be added to the endValue, thus creating tweens that increase their values with each loop cycle.")]
	public LoopType loopType = LoopType.Restart;

	[Tooltip("Easing function to use when animating")]
	public Ease easeFunction = Ease.InOutSine;
	[Tooltip("Stored duration that can be used when animating")]
	public float defaultDuration = 1;
	[Tooltip("How many times to loop")]
	public int loops = 1;

	protected List<Tweener> _tweens = new List<Tweener>();

	public virtual void OnEnable()
	{
		if (animateOnEnable)
		{
			performAnimation();
		}
	}

	public virtual float performAnimation(float duration)
	{
		return 0f;
	}

	public virtual float performAnimation()
	{
		float randomAnimationDurationVariation = Random.Range(0f, defaultDurationVariation);

		// Example: defaultDuration 1 with variation 0.5 gives a duration between 1 and 1.5, and
		// Mathf.Max keeps the duration above zero when the sum is zero or negative.
		return performAnimation(Mathf.Max(Mathf.Epsilon, defaultDuration + randomAnimationDurationVariation));
	}

	public virtual void killAnimations()
	{
		if (_tweens.Count > 0)
		{
			// Works on a copy because each Kill fires the OnKill callback, which removes that
			// tween from _tweens and would shift the indices being looped over.
			var tweens = new List<Tweener>(_tweens); 
			for (int i = 0; i < tweens.Count; i++)
			{
				killTweener(tweens[i]);
			}
		}
	}

	protected virtual Tweener addTweener(Tweener tween)
	{
		float delayVariation = Random.Range(0f, this.delayVariation);

		// A loops value of 1 keeps DOTween's single play, and any other value, including -1 for
		// infinite, is applied with loopType.
		if (loops != 1)
		{
			tween.SetLoops(loops, loopType);
		}

		// The delay gets a random extra between 0 and delayVariation and is kept at least
		// Mathf.Epsilon. Removing the tween on kill, including DOTween's default kill on
		// completion, leaves only live tweens in the list.
		tween.SetDelay(Mathf.Max(Mathf.Epsilon, delay + delayVariation))
			 .SetEase(easeFunction)
			 .OnKill(() => _tweens.Remove(tween));

		_tweens.Add(tween);

		return tween;
	}

	// Kills the specified tweener and removes it from the list of tweeners being stored
	protected void killTweener(Tweener tween)
	{
		if (tween != null)
		{
			tween.Kill();
		}
	}
}
