/*
 * Runs the full dragon-power shop screen, which holds one DragonShopItemController row per power
 * inside a ropes container. Start sets the labels and picks offer or regular layout; the offer
 * layout also starts a one-second expiry timer. It then sizes the ropes and holder to the chosen
 * scroll height and presents the ropes. Powers and offers events redraw the matching rows. Closing
 * animates the ropes away with tag 0, and onAnimationComplete pops navigation when that tag
 * returns.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics.Experimental;

public class dragonShopController : MonoBehaviour, animationEventsListener, DragonPowersManager.IDragonPowersChangedListener, DragonDiscountManager.IDragonOffersListener {

	/// <summary>
	/// Instantiated by each row's onHelp.
	/// </summary>
	public GameObject DragonPowerupPopup;
	public Image salesPanel;
	public Image mainPanel;
	public Image holder;
	public Text lbl_expires;

	public Text lbl_title;
	public Text lbl_expirestitle;
	public Text lbl_onsale;

	// Use this for initialization
	void Start () {
		lbl_title.text = LocalizationManager.GetString ("dragonpowers");
		lbl_expirestitle.text = LocalizationManager.GetString ("salesexpiration");
		lbl_onsale.text = LocalizationManager.GetString ("onsale");

		AnalyticsEvent.StoreOpened(StoreType.Soft);
		float scrollRectHeight = 0;
		// The offer layout shows the sales panel, sets the main panel at -1520 and uses a 2300
		// scroll height; the regular one uses -1265 and 2205.
		if (DragonDiscountManager.Instance.ActiveOffer) {
			salesPanel.gameObject.SetActive (true);
			RectTransform rt = mainPanel.GetComponent<RectTransform> ();
			rt.anchoredPosition = new Vector2 (0, -1520);
			scrollRectHeight = 2300;

			InvokeRepeating ("UpdateOffersTimer", 0.0f, 1.0f);
		} else {
			salesPanel.gameObject.SetActive (false);
			RectTransform rt = mainPanel.GetComponent<RectTransform> ();
			rt.anchoredPosition = new Vector2 (0, -1265);
			scrollRectHeight = 2205;
		}

		DragonPowersManager.Instance.AddListener (this);
		DragonDiscountManager.Instance.AddListener (this);

		ropesController r = GetComponentInChildren<ropesController> ();

		NavigationItem item = GetComponent<NavigationItem> ();
		RectTransform rt2 = item.gameObject.GetComponent<RectTransform> ();
		// On-screen height of this screen's navigation item, including its vertical scale.
		float ry = rt2.rect.height * rt2.localScale.y;
		if (scrollRectHeight > ry) {
			// Half the overflow, with the cast applied before the division: 2300 - 1898.3 = 401.7,
			// cast to 401, halved in integers to 200.
			r.deltaH = (int)(scrollRectHeight - ry) / 2;
		} else {
			r.deltaH = 0;
		}
		RectTransform rt3 = r.gameObject.GetComponent<RectTransform> ();
		rt3.sizeDelta = new Vector2 (rt3.sizeDelta.x, scrollRectHeight);

		RectTransform rt4 = holder.GetComponent<RectTransform> ();
		rt4.sizeDelta = new Vector2 (rt4.sizeDelta.x, scrollRectHeight);

		// Runs after deltaH and both heights are set, and before PresentRopes, so the ropes
		// present at their new size.
		r.UpdateSizeAndPosition ();
		PresentRopes ();
	}

	void UpdateOffersTimer() {
		string timeLeft = DragonDiscountManager.Instance.TimeToExpire ();
		if (timeLeft != string.Empty) {
			lbl_expires.text = timeLeft;
		} else {			
			lbl_expires.text = LocalizationManager.GetString ("expired");
		}
	}

	void OnDestroy() {
		DragonPowersManager.Instance.RemoveListener (this);
		DragonDiscountManager.Instance.RemoveListener (this);
	}

	void PresentRopes() {
		ropesController r = GetComponentInChildren<ropesController> ();
		r.Present ();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void onClose() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));

		ropesController r = GetComponentInChildren<ropesController> ();
		// Tag 0 returns in onAnimationComplete, which pops; the background fades to transparent
		// over the same half second.
		r.Disapear (this, 0);

		gameObject.GetComponent<Image> ().DOColor (new Color(0,0,0,0), 0.5f);

		NavigationItem navItem = GetComponent<NavigationItem> ();

		navItem.navigationController.WillPop ();
	}

	public void onAnimationComplete(int tag) {
		switch (tag) {
		case 0:
			NavigationItem navItem = GetComponent<NavigationItem>();
			navItem.navigationController.Pop ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only rows whose index matches refresh their count.
	/// </summary>
	public void onPowerUpChanged(int index) {
		DragonShopItemController[] items = GetComponentsInChildren<DragonShopItemController> ();
		foreach (DragonShopItemController d in items) {
			if (d.index == index) {				
				d.UpdateQuantity ();
			}
		}
	}

	/// <summary>
	/// Every row redraws its prices and discount marks.
	/// </summary>
	public void onDragonOfferEnded() {
		DragonShopItemController[] items = GetComponentsInChildren<DragonShopItemController> ();
		foreach (DragonShopItemController d in items) {
			d.UpdatePrices ();
		}
	}
}
