/*
 * Receives the five animator state callbacks with the same signatures as Unity's
 * StateMachineBehaviour messages, so another object can handle them.
 */
using UnityEngine;

public interface TBIDefaultBehaviorDelegate
{
	void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
	void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
	void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
	void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
	void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
}
