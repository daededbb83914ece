/*
 * Fires an Animator trigger on tap, activating the animator's object first. When
 * disableVisualWhenDone is set, the object is hidden again once callBack reports the animation
 * finished. Disabling this component always hides it.
 */
using UnityEngine;

public class CONTENT_TriggerAnimation : TopperTapAction {

	public Animator animator;
	public string animatorTrigger;

	[Header("For pop up animation that needs to turn off when finished")]
	public bool disableVisualWhenDone;
	[HideUnless("disableVisualWhenDone",false)]
	public CONTENT_AnimationCallBack callBack;

	public override void actionOnTap(){
		if (animator != null) {
			// The animator's object is switched on before SetTrigger so the trigger has an active
			// Animator to play on.
			if(!animator.gameObject.activeSelf){
				animator.gameObject.SetActive (true);
			}
			animator.SetTrigger (animatorTrigger);
		}
	}

	public void OnEnable(){
		if (callBack != null) {
			// Subscribing here and unsubscribing in OnDisable means only enabled instances react;
			// removal works because the new delegate compares equal to the added one.
			callBack.AnimationFinished += new CONTENT_AnimationCallBack.AnimationFinishedEvent (CallBack_AnimationFinished);
		}
	}

	public void OnDisable(){
		if (callBack != null) {
			callBack.AnimationFinished -= new CONTENT_AnimationCallBack.AnimationFinishedEvent (CallBack_AnimationFinished);
		}

		if (animator != null) {
			animator.gameObject.SetActive (false);
		}
	}

	void CallBack_AnimationFinished(){
		if (disableVisualWhenDone && animator != null) {
			animator.gameObject.SetActive (false);
		}
	}
}
