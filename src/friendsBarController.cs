/*
 * Slides a bar of four friend slots onto and off the screen and fills them from FriendsManager
 * scores for the current level. Start registers for friend events, fills the slots if Facebook is
 * logged in, and parks the bar below the canvas at minus its height minus 100. Present and
 * Disapear tween between that hidden spot and finalpos, but only while logged in. Friend and image
 * events both refill all slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.Analytics.Experimental;

public class friendsBarController : MonoBehaviour, IFriendsManagerListener {

	public GameObject[] panels;
	public Sprite avatar;

	/// <summary>
	/// Target y for Present; levelCompleteController sets it before presenting.
	/// </summary>
	public float finalpos;
	/// <summary>
	/// Canvas height taken in Start; the hidden spot is -h - 100.
	/// </summary>
	private float h;

	// Use this for initialization
	void Start () {
		FriendsManager.Instance.AddListener (this);

		if (FB.IsLoggedIn) {
			UpdateFriends ();
		}

		Canvas c = GetComponentInParent<Canvas> ();
		RectTransform rt = c.gameObject.GetComponent<RectTransform> ();
		h = rt.sizeDelta.y;

		RectTransform rt2 = gameObject.GetComponent<RectTransform> ();
		rt2.anchoredPosition = new Vector2 (0, -h - 100);
	}

	void OnDestroy() {
		FriendsManager.Instance.RemoveListener (this);
	}

	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The parameter hides the field, so the stored h is left unchanged.
	/// </summary>
	public void UpdatePosition(float h) {
		RectTransform rt2 = gameObject.GetComponent<RectTransform> ();
		rt2.anchoredPosition = new Vector2 (0, -h);
	}

	public void Present() {
		if (FB.IsLoggedIn) {
			RectTransform rt2 = gameObject.GetComponent<RectTransform> ();
			rt2.DOAnchorPosY (finalpos, 0.4f);
		}
	}

	public void Disapear () {
		if (FB.IsLoggedIn) {
			RectTransform rt2 = gameObject.GetComponent<RectTransform> ();
			rt2.DOAnchorPosY (-h - 100, 0.4f);
		}
	}

	/// <summary>
	/// Only logs the raw result of the app request.
	/// </summary>
	private FacebookDelegate<IAppRequestResult> callback = delegate(IAppRequestResult result) {
		Debug.Log(result.RawResult);
	};

	public void onInvite() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));

		AnalyticsEvent.SocialShare (ShareType.Invite, SocialNetwork.Facebook, UserManager.Instance.UserId);
		FB.AppRequest (RemoteSettingsManager.Instance.GetString("InviteText"), null, null, null, null, null, null, callback);
	}

	public void onFriendsAvailable() {
		UpdateFriends ();
	}

	void UpdateFriends() {
		int levelIndex = GameManager.Instance.CurrentLevelIndex;

		List<Friend> scores = FriendsManager.Instance.FriendsScoresAtLevel (levelIndex, true);
		// Fills exactly four panels from the end of the list: with 3 scores, panel 0 gets
		// scores[2], panel 1 scores[1], panel 2 scores[0] and panel 3 null, an invite slot.
		for (int i = 0; i < 4; i++) {
			friendPanelController p = panels [i].GetComponent<friendPanelController> ();
			// Set before F because F's setter reads it.
			p.Index = i;
			if (scores.Count - 1 - i >= 0) {
				p.F = scores [scores.Count - 1 - i];
			} else {
				p.F = null;
			}
		}
	}

	public void onFriendsImagesAvailable() {
		UpdateFriends ();
	}
}
