/*
 * Plays an animation with or without a given duration, returning a float either way.
 */
using UnityEngine;

public interface IBasicAnimation
{
	float performAnimation(float duration);
	float performAnimation();
}
