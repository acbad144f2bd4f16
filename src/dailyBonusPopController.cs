/*
 * Daily bonus popup whose setIndex records the current day and fills every tile. onCollect, which
 * takes effect once, logs analytics and flies a reward image from that day's tile to the coins or
 * tickets widget. Once the flight ends, it grants the reward, punches the widget and closes one
 * second later through the dragonPopController exit animation. When that animation reports tag 0,
 * the popup is popped from navigation and the listener is notified.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.Analytics.Experimental;
using DG.Tweening;
using Assets.Code.BackendManagers;

public class dailyBonusPopController : MonoBehaviour, animationEventsListener {
	public Text lbl_title;
	public Text lbl_subtitle;
	public Text lbl_tickets;
	public Text lbl_collect;
	public Sprite ticket;
	public Sprite coin;
	public Image img_anim;

	public GameObject[] items;

	public interface IDaylybonuspopupListener{
		void onDailyBonusPopupClosed();
	}


	int index;
	bool colected;

	IDaylybonuspopupListener listener;
	public IDaylybonuspopupListener Listener{get { return listener; } set { listener = value; }}

	/// <summary>
	/// Tile i shows day i+1 and is active when i+1 &lt;= index. Its count is i/2 + 1, and it holds
	/// coins when i is odd. Six tiles read tickets 1, coins 1, tickets 2, coins 2, tickets 3, coins
	/// 3; index 3 lights the first three.
	/// </summary>
	public void setIndex(int value){
		index = value;
		// The flying reward image stays invisible at zero scale until onCollect.
		img_anim.transform.localScale = Vector3.zero;
		for (int i = 0; i < items.Length; i++) {
			dailyBonusItemController item = items [i].GetComponent<dailyBonusItemController> ();
			item.Make (i + 1, i+1 <= index, (i / 2) + 1, i % 2 == 1);
		}
	}

	// Use this for initialization
	void Start () {
		colected = false;
		lbl_title.text = LocalizationManager.GetString ("dailybonus");
		lbl_subtitle.text = LocalizationManager.GetString ("dailydescription");
		lbl_tickets.text = LocalizationManager.GetString ("wheeldescription");
		lbl_collect.text = LocalizationManager.GetString ("collectbonus");
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	// Button handlers

	public void onCollect()
	{
		// colected is reset only in Start, so repeated taps never grant the bonus twice.
		if (!colected) {
			SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip> ("sounds/tap"));
			colected = true;
			Dictionary<string, object> parameters = new Dictionary<string, object> ();
			parameters ["day"] = index;
			AnalyticsEvent.Custom ("DailyBonusAquired", parameters);
			FacebookAnalyticsManager.LogDailyBonusAquired (index);
			// This mirrors the tile mapping with i = index - 1. For index 4: (3 % 2) == 1 gives
			// coins, and 3/2 + 1 gives 2. index must lie between 1 and items.Length because
			// items[index - 1] is read below.
			bool isCoins = ((index - 1) % 2) == 1;
			int count = (index - 1) / 2 + 1;
			Vector3 target = Vector3.zero;
			if( isCoins ){
				img_anim.sprite = coin;
				target = GetComponentInChildren<coinsWidgetController> ().gameObject.transform.localPosition;
				// The flight ends 100 units left of the coins widget, or 100 units right of the
				// tickets widget.
				target.x = target.x - 100f;
			}else{
				img_anim.sprite = ticket;
				target = GetComponentInChildren<ticketsWIdgetController> ().gameObject.transform.localPosition;
				target.x = target.x + 100f;
			}
			// A point offset (-50, -8) inside the day's tile is converted into this popup's local
			// space to become the start position.
			Vector3 src = items [index - 1].transform.TransformPoint (new Vector3(-50f,-8f,0f));
			src = transform.InverseTransformPoint (src);
			img_anim.transform.localPosition = src;
			img_anim.transform.localScale = Vector3.one;
			// The image moves for 0.8 s with an overshooting ease, then shrinks to nothing over
			// 0.2 s. Only after both steps is the reward granted.
			Sequence mySequence = DOTween.Sequence ();
			mySequence.Append(img_anim.transform.DOLocalMove (target, 0.8f).SetEase(Ease.OutBack));
			mySequence.Append(img_anim.transform.DOScale(Vector3.zero,0.2f));
			mySequence.OnComplete (() => { AfterBonusAnimation(isCoins,count); });
		}

	}

	void AfterBonusAnimation(bool isCoins,int count)
	{
		if (isCoins) {
			AnalyticsEvent.ItemAcquired (AcquisitionType.Soft,"dailyBonus",count,"coins");
			FacebookAnalyticsManager.LogItemAquired("coins","dailyBonus",count);
			CoinsManager.Instance.AddCoins (count);

			GetComponentInChildren<coinsWidgetController> ().gameObject.transform.DOPunchScale (new Vector3(0.25f,0.25f,1f), 0.8f, 4, 1f).OnComplete (() => { AfterPunch();}) ;
		}else{
            AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "dailyBonus", count, "tickets");
            FacebookAnalyticsManager.LogItemAquired("tickets", "dailyBonus", count);
			TockensManager.Instance.AddTockens (count);

			GetComponentInChildren<ticketsWIdgetController> ().gameObject.transform.DOPunchScale (new Vector3(0.25f,0.25f,1f), 0.8f, 4, 1f).OnComplete (() => { AfterPunch();}) ;
		}
	}

	void AfterPunch()
	{
		// Close is invoked by name, so the string must match the method.
		Invoke ("Close", 1f);
	}

	void Close()
	{
		// Tag 0 routes into the removal case of onAnimationComplete below.
		GetComponentInChildren<dragonPopController> ().Disapear (this,0);
		NavigationItem navigationItem = GetComponent<NavigationItem> ();
		navigationItem.navigationController.WillPop ();
	}

	// MARK - animationEventsListener
	public void onAnimationComplete(int tag)
	{
		switch (tag) 
		{
		case 0://remove
			NavigationItem navigationItem = GetComponent<NavigationItem> ();
			navigationItem.navigationController.Pop();
			if( listener != null ){
				listener.onDailyBonusPopupClosed ();
			}
			break;
		default:
			break;
		}
	}
}
