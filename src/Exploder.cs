/*
 * Animator state callback that resets "transition" on entry and, on exit, returns the owner's hex
 * to its null state.
 */
using UnityEngine;

public class Exploder : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetInteger ("transition",0);
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The hex comes from the buddyController on the Animator's object, and its removal
		// animation is marked finished.
		crashHex h = animator.gameObject.GetComponent<buddyController>().hex;
		h.State = crashHex.crashHexState.crashHexStateNull;
		h.playsRemoveAnimation = false;

	}
}
