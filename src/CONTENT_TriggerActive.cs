/*
 * Sets this object's active state to setActiveTrue on tap, then flips it back after resetAfter
 * seconds.
 */
using UnityEngine;

public class CONTENT_TriggerActive : TopperTapAction {

	public bool setActiveTrue=true;
	public float resetAfter=1f;

	public override void actionOnTap(){
		this.gameObject.SetActive (setActiveTrue);

		Invoke ("resetActiveState",resetAfter);
	}

	void resetActiveState(){
		this.gameObject.SetActive (!setActiveTrue);
	}
}
