/*
 * Shows one shop row for a single dragon power, picked by index, and sells it for coins in two
 * bundle sizes. Start sets the icon and fills the prices and owned count. The array from
 * DragonPowerSellInfo is read by position: 0 and 1 are the regular prices of the small and large
 * bundle, 2 and 3 their power counts, and 4 and 5 their prices while DragonDiscountManager reports
 * an active offer. Each buy handler picks its cost by the same rule the labels use, then either
 * calls MakePurchase or shows a no-coins message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics.Experimental;
using Assets.Code.BackendManagers;

public class DragonShopItemController : MonoBehaviour {

	/// <summary>
	/// Indexed by index, so it needs at least index + 1 sprites.
	/// </summary>
	public Sprite[] iconsprites;

	public Image icon;

	public Text quantity;
	public Text price3, price1;
	public Text count3, count1;

	public Text originalPrice3, originalPrice1;

	public Image vw_discount3, vw_discount1;

	/// <summary>
	/// Selects the icon, the sell info and the power total; dragonShopController matches on it to
	/// refresh only this row.
	/// </summary>
	public int index;
	// Use this for initialization
	void Start () {
		icon.sprite = iconsprites [index];
		UpdatePrices ();
		UpdateQuantity ();
	}

	public void UpdatePrices() {
		int[] info = RemoteSettingsManager.Instance.DragonPowerSellInfo (index);
		count3.text = info[3].ToString() + "x";
		count1.text = info[2].ToString() + "x";
		// With an offer, the discount marks show and the regular prices move to the originalPrice
		// labels; without one, those labels keep whatever text they had and only the marks are
		// hidden.
		if (DragonDiscountManager.Instance.ActiveOffer) {
			vw_discount3.gameObject.SetActive (true);
			vw_discount1.gameObject.SetActive (true);
			price3.text = info [5].ToString ();
			price1.text = info [4].ToString ();
			originalPrice3.text = info [1].ToString ();
			originalPrice1.text = info [0].ToString ();
		} else {
			vw_discount3.gameObject.SetActive (false);
			vw_discount1.gameObject.SetActive (false);
			price3.text =  info[1].ToString ();
			price1.text =  info[0].ToString ();
		}
	}

	public void UpdateQuantity() {
		quantity.text = DragonPowersManager.Instance.CurrentPower (index).ToString ();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void onBuyOne() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));
		int[] info = RemoteSettingsManager.Instance.DragonPowerSellInfo (index);

		// Must agree with the label UpdatePrices shows: during an offer info[4] is charged, else
		// info[0].
		int cost = DragonDiscountManager.Instance.ActiveOffer ? info [4] : info [0];

		// A balance exactly equal to the cost is enough.
		if (CoinsManager.Instance.CurrentBalance >= cost) {			

			MakePurchase(cost, info[2]);

		} else {

			NoCoins ();
		}
	}

	void NoCoins() {
		// Needs a ropesController above this row and a coinsWidgetController under that ropes
		// object.
		ropesController ropes = GetComponentInParent<ropesController> ();

		ropes.ShowMessage (LocalizationManager.GetString("nocoins"));			

		GameObject coinsWidget = ropes.gameObject.GetComponentInChildren<coinsWidgetController>().gameObject;
		// Finishing any running tween first means repeated taps start each shake from the widget's
		// settled scale.
		DOTween.Complete(coinsWidget.transform);
		coinsWidget.transform.DOShakeScale(0.5f, 1.0f, 10, 90, true);
	}

	public void onBuyThree() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));

		int[] info = RemoteSettingsManager.Instance.DragonPowerSellInfo (index);
		int cost = DragonDiscountManager.Instance.ActiveOffer ? info [5] : info [1];

		if (CoinsManager.Instance.CurrentBalance >= cost) {

			MakePurchase(cost, info[3]);

		} else {
			NoCoins ();
		}
	}

	public void onHelp() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));
		NavigationItem navItem = GetComponentInParent<NavigationItem> ();
		dragonShopController d = GetComponentInParent<dragonShopController>();
		// The popup prefab comes from the parent shop; it gets this row's index before it is
		// pushed, so its Start reads the right power.
		GameObject popper = Instantiate (d.DragonPowerupPopup);
		dragonPowerupsPopupController m = popper.GetComponent<dragonPowerupsPopupController>();
		m.powerUpIndex = index;

		navItem.navigationController.Push (popper);
	}

	/// <summary>
	/// Adds the powers, takes the coins and refreshes the count here directly; both longs are cast
	/// to int.
	/// </summary>
	void MakePurchase(long coins, long powers) {
		AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "fullstore", System.Convert.ToSingle(powers), "DP" + index.ToString(), DragonDiscountManager.Instance.ActiveOffer ? "offer" : "normal", null, null);
		FacebookAnalyticsManager.LogItemAquired ("DP" + index.ToString(), "fullstore", (int)powers);

		DragonPowersManager.Instance.AddPower (index, (int)powers);
		CoinsManager.Instance.RemoveCoins ((int)coins);
		quantity.text = DragonPowersManager.Instance.CurrentPower (index).ToString ();

		icon.transform.DOPunchScale (new Vector3 (0.25f, 0.25f, 1.0f), 0.8f, 4);
	}
}
