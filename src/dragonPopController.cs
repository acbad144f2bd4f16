/*
 * Slides the object from its starting position to local y = 0 on Start. Disapear slides it to 1.5
 * times the starting y and then reports the given tag to the listener. ShowMessage pops a speech
 * bubble and makes the bird talk, and HideMessage closes the bubble 2.5 seconds after the latest
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class dragonPopController : MonoBehaviour {

	Vector3 originalPos;
	public Image vw_message;
	public Text lbl_message;
	/// <summary>
	/// Counts pending HideMessage calls. Two messages shown 1 s apart leave it at 1 after the first
	/// hide, so the bubble closes only at the second.
	/// </summary>
	int viewcounter;
	public GameObject bird;

	// Use this for initialization
	void Start () {
		RectTransform r = gameObject.GetComponent<RectTransform> ();
		originalPos = r.localPosition;
		viewcounter = 0;
		if (vw_message != null) {
			vw_message.rectTransform.localScale = Vector3.zero;
		}
		Present ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Disapear(animationEventsListener listener, int tag)
	{
		// For example, a starting y of -800 makes the exit target -1200.
		gameObject.transform.DOLocalMoveY (originalPos.y * 1.5f, 1.0f).SetEase(Ease.InBack).OnComplete(() => { Finish (listener,tag); });
	}

	private void Finish(animationEventsListener listener, int tag)
	{
		listener.onAnimationComplete (tag);
	}

	public void Present()
	{
		gameObject.transform.localPosition = originalPos;
		gameObject.transform.DOLocalMoveY (0f, 1.0f);
	}

	public void ShowMessage(string message)
	{
		viewcounter++;
		RectTransform recttransform = vw_message.GetComponent<RectTransform>();
		
		recttransform.localScale = Vector3.zero;
		recttransform.DOScale (1f, 0.2f);
		lbl_message.text = message;
		bird.GetComponent<Animator> ().SetTrigger ("talk");

		Invoke ("HideMessage", 2.5f);
	}

	private void HideMessage()
	{
		viewcounter--;
		if (viewcounter == 0) {
			RectTransform recttransform = vw_message.GetComponent<RectTransform>();
			recttransform.DOScale (0f, 0.2f);
			bird.GetComponent<Animator> ().SetTrigger ("stopTalk");
		}
	}
}
