/*
 * Eases a float toward a target on each CustomUpdate call with Mathf.SmoothDamp, using InDuration
 * while rising and OutDuration while falling. Impulse overrides the target until ImpulseDuration
 * seconds of frame time have passed.
 */
using System;
using UnityEngine;

[Serializable]
public class SmoothDamp01
{
	[HideInInspector]
	public float Current;
	float velocity;
	float remainingImpulse;
	float impulseTarget;
	
	public float ImpulseDuration = 0.2f;
	public float InDuration = 0.2f;
	public float OutDuration = 0.2f;
	
	public void CustomUpdate(float target = 0)
	{
		
		if(remainingImpulse > 0)
		{
			target = impulseTarget;
		}
		
		var duration = Current < target ? InDuration : OutDuration;
		
		Current = Mathf.SmoothDamp(Current, target, ref velocity, duration);
		
		// Counts down by Time.deltaTime, so the impulse lasts its intended time only when
		// CustomUpdate runs once per frame.
		remainingImpulse -= Time.deltaTime;
	}
	
	public void Impulse(float target = 1)
	{
		impulseTarget = target;
		remainingImpulse = ImpulseDuration;
	}
}
