using UnityEngine;

/// <summary>
/// Has no behaviour; OnStateEnter is empty.
/// </summary>
public class Empter : StateMachineBehaviour {
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
