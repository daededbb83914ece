/*
 * Like an action's OnEvent, but it receives the Animator to act on.
 */
using UnityEngine;

public interface IActionForAnimator 
{
	void OnEvent(Animator animator);
}
