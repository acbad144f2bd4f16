using UnityEngine;

/// <summary>
/// Alternates the object between two sizes and camera offsets each time a star state is entered.
/// </summary>
public class Mover : StateMachineBehaviour {


	bool shouldChangePosition = false;
	float originalscale;
	float[] scales = new float[]{1f,2f};
    float[] anchorX = new float[]{ 5.6f,-5.1f};
    float[] anchorY = new float[]{13.3f,8.5f};
    

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsTag ("ballUp")) {
			int indexer = animator.GetInteger ("indexer");
			// An indexer of -1 marks the first entry; the starting scale is recorded only then, so
			// the multipliers always apply to the original size.
			if (indexer == -1) {
				animator.SetInteger ("indexer", 0);
				originalscale = animator.gameObject.transform.localScale.x;
				indexer = 0;
			}
		}
        else if (stateInfo.IsTag ("starState")) {
			int idx = animator.GetInteger ("indexer");
			// Wraps between 0 and 1, matching the two entries in scales, anchorX and anchorY.
			idx++;
			if (idx == 2) {
				idx = 0;
			}
			animator.SetInteger ("indexer",idx);
	        // E.g. with an original scale of 0.5, index 1 gives 1.0.
	        float actual = originalscale * scales [idx];
	        // Needs a CameraAnchor on the same object.
	        CameraAnchor anchor = animator.gameObject.GetComponent<CameraAnchor>();
	        anchor.anchorOffset = new Vector2(anchorX[idx],anchorY[idx]);
            animator.gameObject.transform.localScale = new Vector3(actual,actual,1f);
		}
	}
    // OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsTag ("expRev")) {
			int idx = animator.GetInteger ("indexer");
		}
	}


}
