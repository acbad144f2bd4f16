/*
 * Runs the pop-up for one dragon power: a description loaded from a resource plus two buy buttons.
 * Start registers for offer events, reads a JSON file named after powerUpIndex and calls Show,
 * which caches the sell info and sets prices and layout for offer or regular mode. Closing or
 * buying sets the closing flag, asks the child dragonPopController to animate away with tag 0 or
 * 1, and calls WillPop. That controller then calls onAnimationComplete with the tag, which pops
 * navigation; tag 1 also punches powerUpsBtton. When the offer ends, Show(false) redraws prices
 * without resizing the background.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics.Experimental;
using Assets.Code.BackendManagers;

public class dragonPowerupsPopupController : MonoBehaviour, animationEventsListener, DragonDiscountManager.IDragonOffersListener {

	public Text lbl_title;
	public Text lbl_expirestitle;
	public Text lbl_onsale;
	public Text lbl_instead1, lbl_instead2;
	public Text lbl_subtitle;
	public Text lbl_price1, lbl_price2;
	public Text lbl_count1, lbl_count2;
	public Text lbl_count1original, lbl_count2original;

	public GameObject panel;

	public int powerUpIndex;

	/// <summary>
	/// Filled by Show and read by both buy handlers, so Show must run first; Start does this.
	/// Positions follow the same layout as the shop rows: 0 and 1 regular prices, 2 and 3 counts, 4
	/// and 5 offer prices.
	/// </summary>
	private int[] sellInfo;

	// Set once the popup starts closing, so a tap during the closing slide does nothing.
	private bool closing;

	public Button powerUpsBtton;
    
    /// <summary>
    /// Optional; when set, each purchase is added to DragonPowersBought.
    /// </summary>
    public LevelMetrics levelMetrics;

	public Image salesPanel;
	public Image normalPanel;
	public Image bgPanel;
	public Text lbl_expires;

	// Use this for initialization
	void Start () {
		AnalyticsEvent.StoreOpened(StoreType.Soft);
		// Paired with RemoveListener in OnDestroy.
		DragonDiscountManager.Instance.AddListener(this);

		TextAsset txt = (TextAsset)Resources.Load("popers/dragon" + powerUpIndex.ToString());
		// The file needs string fields "title" and "prefab"; "prefab" names another resource under
		// popers.
		JSONObject jobject = new JSONObject(txt.text);

		Show (true);

		string title = jobject["title"].str;
		lbl_title.text = LocalizationManager.GetString(title);
		// The subtitle key is the title key with a leading "d".
		lbl_subtitle.text = LocalizationManager.GetString ("d" + title);
		lbl_expirestitle.text = LocalizationManager.GetString ("salesexpiration");
		lbl_onsale.text = LocalizationManager.GetString ("onsale");
		lbl_instead2.text = lbl_instead1.text = LocalizationManager.GetString ("instead");

		GameObject p = (GameObject) Resources.Load ("popers/" + jobject["prefab"].str);
		Instantiate (p, panel.transform);
	}

	/// <summary>
	/// changesize is true only from Start; from onDragonOfferEnded it is false, so the background
	/// height stays put, and in offer mode normalPanel is not moved either.
	/// </summary>
	public void Show(bool changesize) {		
		sellInfo = RemoteSettingsManager.Instance.DragonPowerSellInfo (powerUpIndex);

	
		lbl_count1.text = sellInfo[2].ToString() + "x";
		lbl_count2.text = sellInfo[3].ToString() + "x";

		if (DragonDiscountManager.Instance.ActiveOffer) {
			// Every "#" in the localized "buyfor" text is replaced with the price.
			lbl_price1.text = LocalizationManager.GetString ("buyfor").Replace ("#", sellInfo [4].ToString ());
			lbl_price2.text = LocalizationManager.GetString ("buyfor").Replace ("#", sellInfo [5].ToString ());
			lbl_count1original.text = sellInfo [0].ToString ();
			lbl_count2original.text = sellInfo [1].ToString ();
			salesPanel.gameObject.SetActive (true);
			
			if (changesize) {
				RectTransform button_panel = normalPanel.GetComponent<RectTransform> ();
				button_panel.anchoredPosition = new Vector2 (0, -1440);

				RectTransform rt = bgPanel.GetComponent<RectTransform> ();
				rt.sizeDelta = new Vector2 (rt.sizeDelta.x, 2030);
			}
			// Runs the expiry label once right away, then every second.
			InvokeRepeating ("UpdateOffersTimer", 0.0f, 1.0f);
		} else {
			lbl_price1.text = LocalizationManager.GetString ("buyfor").Replace ("#", sellInfo[0].ToString ());
			lbl_price2.text = LocalizationManager.GetString ("buyfor").Replace ("#", sellInfo[1].ToString ());

			RectTransform button_panel = normalPanel.GetComponent<RectTransform> ();
			button_panel.anchoredPosition = new Vector2 (0, -1170);
			salesPanel.gameObject.SetActive (false);
			
			if (changesize) {
				RectTransform rt = bgPanel.GetComponent<RectTransform> ();
				rt.sizeDelta = new Vector2 (rt.sizeDelta.x, 1770);
			}
		}
	}

	void UpdateOffersTimer() {
		string timeLeft = DragonDiscountManager.Instance.TimeToExpire ();
		// An empty string from TimeToExpire is shown as the localized "expired" text.
		if (timeLeft != string.Empty) {
			lbl_expires.text = timeLeft;
		} else {			
			lbl_expires.text = LocalizationManager.GetString ("expired");
		}
	}

	void OnDestroy() {
		DragonDiscountManager.Instance.RemoveListener (this);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void onClose() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));
		// The tap sound plays even when ignored; the flag makes Disapear and WillPop run only
		// once.
		if (closing) return;
		closing = true;

		dragonPopController d = GetComponentInChildren<dragonPopController> ();
		// Tag 0 comes back in onAnimationComplete and only pops.
		d.Disapear (this, 0);

		NavigationItem navItem = GetComponent<NavigationItem> ();
		navItem.navigationController.WillPop ();
	}

	public void onBuy1() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));

		int cost = DragonDiscountManager.Instance.ActiveOffer ? sellInfo [4] : sellInfo [0];

		if (CoinsManager.Instance.CurrentBalance >= cost) {
			
			MakePurchase(cost, sellInfo[2]);

		} else {
			
			// The message and coins widget are found under this popup, not under the shop.
			dragonPopController d = GetComponentInChildren<dragonPopController> ();
			d.ShowMessage(LocalizationManager.GetString("nocoins"));			
			
			GameObject coinsWidget = GetComponentInChildren<coinsWidgetController>().gameObject;
			DOTween.Complete(coinsWidget.transform);
			coinsWidget.transform.DOShakeScale(0.5f, 1.0f, 10, 90, true);
		}
	}

	public void onBuy2() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));

		int cost = DragonDiscountManager.Instance.ActiveOffer ? sellInfo [5] : sellInfo [1];

		if (CoinsManager.Instance.CurrentBalance >= cost) {

			MakePurchase(cost, sellInfo[3]);

		} else {

			dragonPopController d = GetComponentInChildren<dragonPopController> ();
			d.ShowMessage(LocalizationManager.GetString("nocoins"));

			GameObject coinsWidget = GetComponentInChildren<coinsWidgetController>().gameObject;
			DOTween.Complete(coinsWidget.transform);
			coinsWidget.transform.DOShakeScale(0.5f, 1.0f, 10, 90, true);
		}
	}


	void MakePurchase (long coins, long powers) {
		// Shares the flag with onClose, so one popup allows at most one purchase or one close.
		if (closing) return;
		closing = true;
		AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "popstore", System.Convert.ToSingle(powers), "DP" + powerUpIndex.ToString(), DragonDiscountManager.Instance.ActiveOffer ? "offer" : "normal", null, null);
		FacebookAnalyticsManager.LogItemAquired ("DP" + powerUpIndex.ToString(), "popstore", (int)powers);

		DragonPowersManager.Instance.AddPower (powerUpIndex, (int)powers);

		if (levelMetrics != null) {
			// DragonPowersBought must have an entry at powerUpIndex.
			levelMetrics.DragonPowersBought [powerUpIndex] += (int)powers;
		}

		CoinsManager.Instance.RemoveCoins ((int)coins);

		if (powerUpsBtton != null) {
			// Shows the new total on the button that opened this popup, if one was given.
			powerUpsBtton.GetComponent<powerupsButton> ().setCount (DragonPowersManager.Instance.CurrentPower (powerUpIndex));
		}

		dragonPopController d = GetComponentInChildren<dragonPopController>();
		// Tag 1 leads to the button punch and then the pop.
		d.Disapear(this, 1);

		NavigationItem navItem = GetComponent<NavigationItem> ();
		navItem.navigationController.WillPop ();
	}

	public void onDragonOfferEnded() {
		Show (false);
	}

	/// <summary>
	/// Tags other than 0 and 1 are ignored.
	/// </summary>
	public void onAnimationComplete(int tag) {
		switch (tag) {
		case 0:			
			NavigationItem navItem = GetComponent<NavigationItem> ();
			navItem.navigationController.Pop ();
			break;
		case 1:
			if (powerUpsBtton != null) {
				powerUpsBtton.gameObject.transform.DOPunchScale (new Vector3 (0.25f, 0.25f, 1.0f), 0.8f, 4);
			}

			NavigationItem item = GetComponent<NavigationItem> ();
			item.navigationController.Pop ();
			break;
		}
	}
}
