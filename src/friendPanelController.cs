/*
 * Shows one slot of the friends leaderboard: a friend's score, photo and rank badge, or an invite
 * placeholder when the slot has no friend. Setting F redraws the slot and reads index to decide
 * which badge to show, so Index must be set first. onInvite forwards to the parent
 * friendsBarController only for an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class friendPanelController : MonoBehaviour {
	public Text lbl_score;
	public Text lbl_your_rank;
	public Text lbl_rank;
	public Text lbl_top;
	public Text lbl_you;

	public Image top;
	public Image you;
	public Image rank;

	public Image photo;

	private int index;
	/// <summary>
	/// Write-only; it must be set before F, whose setter reads it.
	/// </summary>
	public int Index {
		set {
			index = value;
		}
	}

	public void onInvite() {
		// Only an empty slot acts as an invite button.
		if (f == null) {
			friendsBarController bar = GetComponentInParent<friendsBarController> ();
			bar.onInvite ();
		}
	}

	private Friend f;
	public Friend F {
		get {
			return f;
		}
		set {
			f = value;

			// Hides every badge first so a reused slot keeps none from its previous friend.
			top.gameObject.SetActive (false);
			you.gameObject.SetActive (false);
			rank.gameObject.SetActive (false);
			lbl_your_rank.gameObject.SetActive (false);
			lbl_rank.gameObject.SetActive (false);

			if (f != null) {
				lbl_score.gameObject.SetActive (true);
				// Uses the score at the current level index, so f.scores needs an entry there.
				lbl_score.text = f.scores[GameManager.Instance.CurrentLevelIndex].score.ToString ();
				photo.sprite = f.PictureImage;
				// Slot 0 shows the top badge, or the "you" badge with rank "1"; other slots show
				// index + 1, so slot 2 shows "3".
				if (index == 0) {
					// A reference comparison against the user's own Friend object.
					if (f == UserManager.Instance.Myself) {
						you.gameObject.SetActive (true);
						lbl_your_rank.text = "1";
						lbl_your_rank.gameObject.SetActive (true);
					} else {
						top.gameObject.SetActive (true);
					}
				} 
				else {
					if (f == UserManager.Instance.Myself) {
						you.gameObject.SetActive (true);
						lbl_your_rank.text = (index + 1).ToString ();
						lbl_your_rank.gameObject.SetActive (true);
					} else {
						lbl_rank.text = (index + 1).ToString ();
						lbl_rank.gameObject.SetActive (true);
						rank.gameObject.SetActive (true);
					}
				}
			} else {
				friendsBarController bar = GetComponentInParent<friendsBarController> ();
				photo.sprite = bar.avatar;
				lbl_score.text = "INVITE";
			}
		}
	}

	// Use this for initialization
	void Start () {
		lbl_top.text = LocalizationManager.GetString ("top");
		lbl_you.text = LocalizationManager.GetString ("you");

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
