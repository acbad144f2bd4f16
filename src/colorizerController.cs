/*
 * Handles a colorizer hex. When it is destroyed, unless the hex is frozen or the level has already
 * succeeded, it counts a collected powerup and flies a colorizer sprite from the hex to the
 * buckets button. When that flight ends, the sprite is removed, a sound plays and the button count
 * is refreshed. Most visual calls are forwarded to a buddyController on the same GameObject, while
 * colorizer states are set through Animator triggers.
 */
using UnityEngine;
using DG.Tweening;

public class colorizerController : crashHexHandler
{

	private int initialColorizer;

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	
	}

	public override void setColor(crashHex.crashHexColor color) 
	{
		buddyController buddy = gameObject.GetComponent<buddyController> ();
		// Each forwarding method first points the buddy at this handler's hex so the buddy acts on
		// the same hex; without a buddy the call does nothing.
		if (buddy != null) {
			buddy.hex = hex;
			buddy.setColor (color);
		}
	}

	public override void Destroy()
	{
		// The buddy's Destroy below runs whether or not this reward branch is taken.
		if (!hex.Frozen && hex.controller.Status != GameController.LevelStatus.levelStatusSuccess) {
			// Index 1 is the colorizer slot here, the same index used for the sound clip and
			// CurrentPowerUps in onDestroyAnimOk.
			hex.controller.levelMetrics.PowerupsCollected [1]++;

			GameObject acquireEffect = Object.Instantiate (hex.controller.aquireColorizerPrefab);
			acquireEffect.transform.SetParent (hex.colorContainerNode.transform, false);


			GameObject colorizer = Object.Instantiate (hex.controller.simpleColorizerPrefab);
			colorizer.transform.SetParent (hex.colorContainerNode.transform, false);

			Vector3[] fourCornersArray = new Vector3[4];
			hex.controller.btn_buckets.GetComponent<RectTransform> ().GetWorldCorners (fourCornersArray);
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 0
			// and 2 are opposite; x corners 100 and 300 with top y 80 give (200, 80), the button's
			// top centre.
			Vector3 middleBtn = new Vector3 ((fourCornersArray [0].x +fourCornersArray [2].x)/2, fourCornersArray [2].y , fourCornersArray [0].z);

			Vector3 w = Camera.main.ScreenToWorldPoint (middleBtn);

			Sequence seq = DOTween.Sequence ();
			seq.Append (colorizer.transform.DOMove (w, 1f, false).SetEase (Ease.OutQuad));
			seq.Join (colorizer.transform.DOScale (new Vector3 (1.7f, 1.7f, 1), 0.65f));
			// Starts at 0.65s, as the grow ends, so the shrink and the joined fade both finish at
			// 1s with the move.
			seq.Insert (0.65f, colorizer.transform.DOScale (new Vector3 (1f, 1f, 1), 0.35f));
			seq.Join (colorizer.GetComponent<SpriteRenderer> ().DOFade (0f, 0.35f));
			seq.OnComplete(()=>this.onDestroyAnimOk(colorizer));
		}

		buddyController buddy = gameObject.GetComponent<buddyController> ();
		if (buddy != null) {
			buddy.hex = hex;
			buddy.Destroy ();
		}
	}

	private void onDestroyAnimOk(GameObject colorizer)
	{
		Object.DestroyObject (colorizer);
		SoundEffectsManager.Instance.PlayEffect (hex.controller.effectsClips [1]);
		// Updated only after the flight, so the count changes when the sprite arrives.
		hex.controller.btn_buckets.GetComponent<powerupsButton> ().setCount (hex.controller.levelMetrics.CurrentPowerUps (1));
	}

	public override void Select()
	{
		buddyController buddy = gameObject.GetComponent<buddyController> ();
		if (buddy != null) {
			buddy.hex = hex;
			Animator anim = gameObject.GetComponent<Animator> ();
			anim.SetTrigger ("toColorizerSelect");
		}
	}	

	public override void Deselect()
	{
		buddyController buddy = gameObject.GetComponent<buddyController> ();
		if (buddy != null) {
			buddy.hex = hex;
			Animator anim = gameObject.GetComponent<Animator> ();
			anim.SetTrigger ("toColorizerUnselect");
		}
	}	

	public override void Hide()
	{
		buddyController buddy = gameObject.GetComponent<buddyController> ();
		if (buddy != null) {
			buddy.hex = hex;
			buddy.Hide ();
		}
	}	

	public override void Show()
	{
		buddyController buddy = gameObject.GetComponent<buddyController> ();
		if (buddy != null) {
			buddy.hex = hex;
			buddy.Show ();
		}
	}

	public void onStarsPoint()
	{
		buddyController buddy = gameObject.GetComponent<buddyController> ();
		if (buddy != null) {
			buddy.hex = hex;
			buddy.onStarsPoint ();
		}
	}


	public void setInitialColorizer(int b)
	{
		initialColorizer = b;
		Animator anim = gameObject.GetComponent<Animator> ();
		anim.SetTrigger ("toColorizer");
	}

	public void setCurrentColorizer(int b)
	{
		float nb = (float)b / initialColorizer;
	}
	public void onColorizerLost()
	{
		hex.Colorized = 0;
	}

	public void onShouldLooseColorizer()
	{
		Animator anim = gameObject.GetComponent<Animator> ();
		anim.SetTrigger ("toColorizerDisapear");
	}
}
