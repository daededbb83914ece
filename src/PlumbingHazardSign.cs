/*
 * A plumbing hazard sign can be cleared in two ways. removeHazard fades the sign, asks
 * globalWaterPump to repair this sign's utility section and destroys the sign after 2 seconds. A
 * tap first shows the wrench, triggers its animation and plays particles for 5 seconds, fades the
 * wrench out, then runs the same removal. _hasStartedFixing lets only the first path to start
 * proceed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlumbingHazardSign : UtilityHazardSign {

	[HideInInspector]
	public GlobalWaterPump globalWaterPump;

	public EFFECT_Fade signFade;
	public EFFECT_Fade wrenchFade;
	public ParticleSystem fixingParticles;
	public Animator wrenchAnimator;

	public void Awake() {
		// disable the wrench
		if (wrenchFade != null) {
			// Hides the wrench: a very short fade plus a disabled renderer, until the tap path
			// enables it again.
			wrenchFade.Fade(0.01f);
			MeshRenderer rend = wrenchFade.gameObject.GetComponent<MeshRenderer>();
			if (rend != null && rend.enabled) {
				rend.enabled = false;
			}
		}
	}

	bool _hasStartedFixing = false;
	public override void removeHazard ()
	{
		// While globalWaterPump is unset, this call does nothing and leaves the flag clear, so a
		// later call can still start fixing.
		if (!_hasStartedFixing && globalWaterPump != null) {
			_hasStartedFixing = true;
			StartCoroutine(fadeThenRemoveHazard());
		}
	}
	
	IEnumerator fadeThenRemoveHazard () {
		if (signFade != null) {
			signFade.Fade (1f);
		}
		if (globalWaterPump != null) {
			globalWaterPump.repairHazardAtUtilitySection(utilitySectionIndex);
		}
		
		// The sign stays for 2 seconds so its fade can play before the object is destroyed.
		yield return new WaitForSeconds(2f);
		
		Destroy (gameObject);
	}
	
	IEnumerator showWrenchThenRemoveHazard() {
		if (wrenchFade != null) {
			// Requires a MeshRenderer on the wrench's object.
			wrenchFade.gameObject.GetComponent<MeshRenderer>().enabled = true;
			wrenchFade.SetTargetColor(Color.white);
			wrenchFade.Fade (1f);
		}
		
		if (wrenchAnimator != null) {
			wrenchAnimator.SetTrigger ("Action");
		}
		
		if (fixingParticles != null) fixingParticles.Play ();
		
		yield return new WaitForSeconds(5f);
		
		if (fixingParticles != null) fixingParticles.Stop ();
		if (wrenchFade != null) {
			wrenchFade.SetTargetColor(new Color(1f,1f,1f,0f));
			wrenchFade.Fade (1f);
		}
		
		// The tap has already set _hasStartedFixing, so this is the only removal that runs after a
		// tap.
		StartCoroutine (fadeThenRemoveHazard());
	}
	
	public void OnTap(TouchScript.Gestures.TapGesture gesture) {
		if (!_hasStartedFixing) {
			_hasStartedFixing = true;
			StartCoroutine(showWrenchThenRemoveHazard());
		}
	}
}
