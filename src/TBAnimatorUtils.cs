/*
 * Reports whether an Animator's base layer currently has any clip info; a null Animator gives
 * false.
 */
using UnityEngine;

public static class TBAnimatorUtils {
	public static bool IsClipPlaying (Animator anim){
		if (anim != null && anim.GetCurrentAnimatorClipInfo (0).Length > 0) {
			return true;
		}
		return false;
	}
}
