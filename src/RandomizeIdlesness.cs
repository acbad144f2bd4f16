using UnityEngine;

/// <summary>
/// Slows idle playback to a random 0.3 to 0.5 and now and then fires one of four idle variants.
/// </summary>
public class RandomizeIdlesness : StateMachineBehaviour {
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("transition", 0);
        animator.SetFloat("idleSpeed", Random.Range(0.3f, 0.5f));
	}

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Each update has a 4 in 50000 chance to set transition to a value from 1 to 4.
        int s = Random.Range(0, 50000);
        if (s < 4)
        {
            animator.SetInteger("transition", s + 1);
        }
	}
}
