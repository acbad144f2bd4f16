/*
 * Animates a rope-hung panel and an optional speech bubble. The owner sets deltaH and calls
 * UpdateSizeAndPosition to record the start. Present then drops the panel by that anchored y minus
 * deltaH with a bounce. Disapear moves it back to the recorded y and then calls the listener with
 * the given tag. ShowMessage pops the bubble and makes the bird talk, and a counter keeps
 * overlapping messages from hiding it early.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ropesController : MonoBehaviour {
    public Image vw_message;
    public Text lbl_message;
    /// <summary>
    /// Number of messages shown whose hide has not yet run.
    /// </summary>
    int viewcounter;

    public GameObject bird;

    private Vector3 originalPos;

    /// <summary>
    /// The anchored y recorded by UpdateSizeAndPosition, used as the drop distance in Present.
    /// </summary>
    private float height;

    /// <summary>
    /// Set by owners before Present; larger values shorten the drop.
    /// </summary>
    public int deltaH;

    // Use this for initialization
    void Start () {
        viewcounter = 0;
        if(vw_message != null)
            vw_message.rectTransform.localScale = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void UpdateSizeAndPosition() {
        RectTransform rt = this.gameObject.GetComponent<RectTransform> ();
        height = rt.anchoredPosition.y;
        originalPos = rt.localPosition;
    }

    /// <summary>
    /// A 0.6-second OutQuart move back to the recorded y, after which the tag is passed to listener
    /// unchanged.
    /// </summary>
    public void Disapear(animationEventsListener listener, int tag) {
        transform.DOLocalMoveY (originalPos.y, 0.6f).SetEase(Ease.OutQuart).OnComplete(
            () => { Finish(listener, tag);}
        );
    }

    private void Finish(animationEventsListener listener, int tag) {
        listener.onAnimationComplete (tag);
    }

    public void Present() {
        this.gameObject.transform.localPosition = originalPos;
        // A relative move, so the panel ends at originalPos.y - height + deltaH. Example: height
        // 2153 and deltaH 126 move it down 2027.
        gameObject.transform.DOLocalMoveY (-height + deltaH, 1f).SetRelative ().SetEase(Ease.OutBounce);
    }

    public void ShowMessage(string message) {
        viewcounter++;
        RectTransform rt = vw_message.GetComponent<RectTransform> ();
        rt.localScale = Vector3.zero;
        rt.DOScale (1f, 0.2f);
        lbl_message.text = message;
        bird.GetComponent<Animator> ().SetTrigger ("talk");
        // Each message schedules its own hide 2.5 seconds later.
        Invoke ("HideMessage", 2.5f);
    }

    private void HideMessage() {
        viewcounter--;
        // Only the last pending hide shrinks the bubble. Example: two messages 1 second apart keep
        // it open until 2.5 seconds after the second.
        if (viewcounter == 0) {
            RectTransform rt = vw_message.GetComponent<RectTransform> ();
            rt.DOScale (0f, 0.2f);
            bird.GetComponent<Animator> ().SetTrigger ("stopTalk");
        }
    }
}
