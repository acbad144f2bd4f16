/*
 * Shows the lives shop popup. Start fills the labels with prices read from remote settings and
 * shows either the ad option or its disabled twin, depending on whether a rewarded video is ready.
 * Each buy handler reads its price again; if the coin balance covers it, the handler logs the
 * purchase, grants lives and removes the coins, and otherwise it shows a no-coins message and
 * shakes the coins widget. onClose signals WillPop and starts the exit animation, whose tag 0
 * completion pops the popup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics.Experimental;

using CoinsManager = Assets.Code.BackendManagers.CoinsManager;
using RewardedVideoManager = Assets.Code.BackendManagers.RewardedVideoManager;



public class livesPopupController : MonoBehaviour, animationEventsListener 
{
	public Text lbl_title;
	public Text lbl_unlimiteddescr;
	public Text lbl_itsfrree;
	public Text lbl_watchad;
	public Text lbl_comeback;
	public Text lbl_onelife;
	public Text lbl_3lives;
	public Text lbl_daylives;
	public GameObject videolives;
	public GameObject videolivesoff;
	public Image bg;

	// Use this for initialization
	void Start () 
	{
		lbl_title.text = LocalizationManager.GetString ("livesq");
		lbl_unlimiteddescr.text = LocalizationManager.GetString ("unlimitedlives24");
		lbl_itsfrree.text = LocalizationManager.GetString ("itsfreee");
		lbl_watchad.text = LocalizationManager.GetString ("watchanad");
		lbl_comeback.text = LocalizationManager.GetString ("checkbacksoon");
		// Each price label replaces the # in the shared buyfor string with the remote value.
		lbl_onelife.text = LocalizationManager.GetString ("buyfor").Replace("#",RemoteSettingsManager.Instance.GetInt("LifePrice").ToString());
		lbl_3lives.text = LocalizationManager.GetString ("buyfor").Replace("#",RemoteSettingsManager.Instance.GetInt("Lives3Price").ToString());
		lbl_daylives.text = LocalizationManager.GetString ("buyfor").Replace("#",RemoteSettingsManager.Instance.GetInt("LivesDayPrice").ToString());
		if (RewardedVideoManager.Instance.IsAvailable()) 
		{
			AnalyticsEvent.AdOffer (true, null, "GetLife");
			FacebookAnalyticsManager.LogRewardedAdOffered ("GetLife");
			videolives.SetActive (true);
			videolivesoff.SetActive (false);
		} else 
		{
			videolives.SetActive (false);
			videolivesoff.SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void onBuy1() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		// The price is read again at tap time, so the charge follows the current remote value even
		// if it changed after Start set the label.
		int lifePrice = RemoteSettingsManager.Instance.GetInt ("LifePrice");
		if (CoinsManager.Instance.CurrentBalance >= lifePrice) {
			AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "store", 1f, "lives");
			FacebookAnalyticsManager.LogItemAquired ("lives", "store", 1);
			// Lives are added before coins are removed; both happen only after the balance check
			// passes.
			livesManager.Instance.AddLives (1);
			CoinsManager.Instance.RemoveCoins (lifePrice);
		} else 
		{
			ShowNoCoins ();
		}
	}
	public void onBuy3() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		int lives3Price = RemoteSettingsManager.Instance.GetInt ("Lives3Price");
		if (CoinsManager.Instance.CurrentBalance >= lives3Price) {
			AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "store", 3f, "lives");
			FacebookAnalyticsManager.LogItemAquired ("lives", "store", 3);
			livesManager.Instance.AddLives (3);
			CoinsManager.Instance.RemoveCoins (lives3Price);
		} else 
		{
			ShowNoCoins ();
		}
	}
	public void onBuyDay() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		int livesDayPrice = RemoteSettingsManager.Instance.GetInt ("LivesDayPrice");
		if (CoinsManager.Instance.CurrentBalance >= livesDayPrice) {
			AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "store", 1440f, "immunity");
			FacebookAnalyticsManager.LogItemAquired ("immunity", "store", 1440);
			// Tops lives up to 5 before granting immunity. Example: with 2 lives, AddLives(3)
			// brings the count to 5. The same 1440 is logged and passed to MakeImmune.
			livesManager.Instance.AddLives (5-livesManager.Instance.CurrentLives);
			livesManager.Instance.MakeImmune (1440);
			CoinsManager.Instance.RemoveCoins (livesDayPrice);
		} else 
		{
			ShowNoCoins ();
		}
	}
	public void onShowAd() 
	{
		// Only plays the GetLife ad; this popup registers no listener, so no reward is granted by
		// code in this class.
		if (RewardedVideoManager.Instance.IsAvailable())
		{
			SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
			RewardedVideoManager.Instance.PlayRewardedAd("GetLife");
		}
	}
	void ShowNoCoins()
	{
		dragonPopController pop = GetComponentInChildren<dragonPopController> ();
		pop.ShowMessage (LocalizationManager.GetString ("nocoins"));
		GameObject coins = GetComponentInChildren<coinsWidgetController> ().gameObject;
		// DOComplete ends any running tween on the widget, so rapid taps do not stack shakes.
		coins.transform.DOComplete ();
		coins.transform.DOShakeScale (0.5f, 1);

	}
	public void onClose() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		GetComponentInChildren<dragonPopController> ().Disapear (this, 0);
		NavigationItem navItem = GetComponent<NavigationItem> ();
		// The Pop itself waits for tag 0 in onAnimationComplete.
		navItem.navigationController.WillPop ();
	}

	public void onAnimationComplete(int tag)
	{
		switch (tag) 
		{
		case 0:
			NavigationItem navItem = GetComponent<NavigationItem> (); 
			navItem.navigationController.Pop (); 

			break;
		}
	}
}
