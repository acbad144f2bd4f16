/*
 * Runs the popup shown before a level. It shows the level number and earned stars, sets up three
 * item slots locked below remotely configured levels, sizes and presents the rope panel and, half
 * a second later, a friends bar. SelectItem and UnSelectItem reserve or release item prices as
 * uncommitted coins; onPlay clears that reservation, turns each slot's selection into extra moves,
 * TNT or colorizers on GameManager, logs analytics and charges the real total. Closing and playing
 * both start the panel's exit animation with a tag, and onAnimationComplete uses it to pop the
 * popup and load a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.Analytics.Experimental;
using UnityEngine.SceneManagement;
using Assets.Code.BackendManagers;

public class pregamePopupController: MonoBehaviour, animationEventsListener
{
	public Text lbl_level;
	public Text lbl_play;
	public Image[] stars;
	public Text[] lbl_bonuses;
	public Text[] lbl_prices;
	public GameObject[] selectedbuttons;
	public GameObject[] itembuttons;

	public mapSceneController mapController;

	public GameObject coinsWidget;

	public GameObject simplePopup;

	/// <summary>
	/// When set, closing reloads the map scene instead of hiding the map clouds.
	/// </summary>
	public bool fromReplay;
	// Use this for initialization
	void Start ()
	{
		lbl_play.text = LocalizationManager.GetString ("play");
		int levelIndex = GameManager.Instance.CurrentLevelIndex;

		// Each slot starts empty and stays locked while the 0-based level index is below its
		// remote unlock level.
		for (int i = 0; i < selectedbuttons.Length; i++) {
			localSelectionButton button = selectedbuttons [i].GetComponent<localSelectionButton> ();
			button.Selection = 0;
			switch (i) {
			case 0:
				{
					button.unlockLevel = RemoteSettingsManager.Instance.GetInt ("Slot1UnlockLevel");
					button.Locked = (levelIndex < button.unlockLevel);
					break;
				}
			case 1:
				{
					button.unlockLevel = RemoteSettingsManager.Instance.GetInt ("Slot2UnlockLevel");
					button.Locked = (levelIndex < button.unlockLevel);
					break;
				}
			case 2:
				{
					button.unlockLevel = RemoteSettingsManager.Instance.GetInt ("Slot3UnlockLevel");
					button.Locked = (levelIndex < button.unlockLevel);
					break;
				}
			}


		}

		lbl_level.text = LocalizationManager.GetString ("level") + " " + (levelIndex+1).ToString ();
		int nEstrellas = ScoreManager.Instance.StarsForLevel (levelIndex);

		// The first nEstrellas images get the lit sprite; the rest keep their default.
		for (int i = 0; i < nEstrellas; i++) {
			Image st = stars [i];
			st.sprite = Resources.Load<Sprite> ("maps/StarLargeOn");
		}
		ropesController cntrl = GetComponentInChildren<ropesController> ();
		NavigationItem item = GetComponent<NavigationItem> ();
		RectTransform rIt = item.gameObject.GetComponent<RectTransform>();
		float h = rIt.rect.height * rIt.localScale.y;
		float hCntrl = cntrl.GetComponent<RectTransform> ().sizeDelta.y;
		// Offset is 1000 plus half of the panel's excess over 1000, minus half the popup's scaled
		// height, floored at zero: hCntrl 1400 and h 1600 give 1200 - 800 = 400.
		if ((1000.0f + ((hCntrl-1000.0f)/2.0f)) > (h/2.0f)) {
			cntrl.deltaH = (int)((1000.0f + ((hCntrl-1000.0f)/2.0f)) -(h/2.0f));
		} else {
			cntrl.deltaH = 0;
		}
		friendsBarController fBar = GetComponentInChildren<friendsBarController> ();
		if (FB.IsLoggedIn) {
			// Logged-in players get 300 more for the friends bar; the total is capped at 440
			// below.
			cntrl.deltaH += 300;
		}
		if (cntrl.deltaH > 440) {
			cntrl.deltaH = 440;
		}
		cntrl.UpdateSizeAndPosition ();

		cntrl.Present ();

		// The friends bar's final position is 300 above the negative scaled height.
		fBar.finalpos = - h+300;
		Invoke ("ShowFriendsBar", 0.5f);
			
	}

	private void ShowFriendsBar()
	{

		friendsBarController fBar = GetComponentInChildren<friendsBarController> ();
		fBar.Present ();
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void onClose()
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		// Releases coins reserved by SelectItem.
		CoinsManager.Instance.ClearUncommited ();

		ropesController cntrl = GetComponentInChildren<ropesController> ();
		// Tag 0 makes onAnimationComplete pop the popup, and reload the map after a replay.
		cntrl.Disapear (this, 0);
		friendsBarController fBar = GetComponentInChildren<friendsBarController> ();
		fBar.Disapear ();

		if (!fromReplay) {
			mapController.HideClouds ();	
		}
	}

	public void onPlay()
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		int usedCoins = 0;
		int [] prices = RemoteSettingsManager.Instance.startItemsPrices;
		int[] items = RemoteSettingsManager.Instance.startItemsNumbers;

		GameManager.Instance.levelExtraMoves = 0;
		GameManager.Instance.levelExtraTnts = 0;
		GameManager.Instance.levelExtraColorizers = 0;

		CoinsManager.Instance.ClearUncommited ();

		// Selections 1, 2 and 3 mean moves, TNT and colorizers, reading items and prices at
		// selection-1; 0 is empty. Only the first three slots are read.
		for (int i = 0; i < 3; i++) {
			switch (selectedbuttons [i].GetComponent<localSelectionButton> ().Selection) {
			case 1:
				{
					AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "pregame", items [0], "Moves", null, null, null, null);
					FacebookAnalyticsManager.LogItemAquired ("Moves", "pregame", items [0]);
					GameManager.Instance.levelExtraMoves = items [0];
					usedCoins += prices [0];
					break;
				}
			case 2:
				{
					AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "pregame", items [1], "tnt", null, null, null, null);
					FacebookAnalyticsManager.LogItemAquired ("tnt", "pregame", items [1]);
					GameManager.Instance.levelExtraTnts = items [1];
					usedCoins += prices [1];
					break;
				}
			case 3:
				{
					AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "pregame", items [2], "colorizers", null, null, null, null);
					FacebookAnalyticsManager.LogItemAquired ("colorizers", "pregame", items [2]);
					GameManager.Instance.levelExtraColorizers = items [2];
					usedCoins += prices [2];
					break;
				}
			}
		}
			
	
		// Coins are charged only here, after the reservation was cleared above.
		if (usedCoins > 0) {
			UserManager.Instance.IncreaseCounter ("cntr_precausious", false);
			AchievementsManager.Instance.CheckPrecausiousAchievment ();
			CoinsManager.Instance.RemoveCoins (usedCoins);
		}

		ropesController cntrl = GetComponentInChildren<ropesController> ();
		// Tag 1: pop and load the game scene once the exit animation ends.
		cntrl.Disapear (this, 1);
		friendsBarController fBar = GetComponentInChildren<friendsBarController> ();
		fBar.Disapear ();
	}

	public void onAnimationComplete(int tag)
	{
		if (tag == 0) {
			NavigationItem item = GetComponent<NavigationItem> ();
			item.navigationController.Pop ();
			if (fromReplay) {
				SceneManager.LoadScene ("mapScene");
			}
		} else {
			if (tag == 1) {
				NavigationItem item = GetComponent<NavigationItem> ();
				item.navigationController.Pop ();
				SceneManager.LoadScene ("gameScene");
			}
		}
	}

	public void UnSelectItem(int item)
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		// item is 1-based: item 2 re-enables the second offer button and releases prices[1].
		itembuttons[item-1].GetComponent<localOffersButton>().TurnOn ();
		int [] prices = RemoteSettingsManager.Instance.startItemsPrices;

		int price = prices [item - 1];
		CoinsManager.Instance.AddUncommited (-price);
	}

	public bool SelectItem(int item)
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));

		localSelectionButton selectedBtn = null;
		// Takes the first slot whose isUsable is true; with none, nothing is reserved and false is
		// returned.
		for (int i = 0; i < selectedbuttons.Length; i++) {
			localSelectionButton btn = selectedbuttons [i].GetComponent<localSelectionButton>();
			if (btn.isUsable) {
				selectedBtn = btn;
				break;
			}
		}

		if (selectedBtn != null) {
			int [] prices = RemoteSettingsManager.Instance.startItemsPrices;

			int price = prices [item - 1];

			// Checks the balance against this one price: balance 50 passes price 40, while price
			// 60 shows the no-coins message and shakes the coin widget.
			if (CoinsManager.Instance.CurrentBalance - price >= 0) {
				selectedBtn.Selection = item;
				CoinsManager.Instance.AddUncommited (price);
				return true;
			} else {
				ropesController cntrl = GetComponentInChildren<ropesController> ();
				cntrl.ShowMessage (LocalizationManager.GetString("nocoins"));
				// Finishes any running tween on the widget first so a new shake starts from its
				// settled scale.
				coinsWidget.transform.DOComplete ();
				coinsWidget.transform.DOShakeScale (0.5f,1.0f,10,90,true);
				return false;
			}
		}

		return false;
	}

	public void onMovesHelp()
	{
	}

	public void onTntHelp()
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		// Help popups are pushed onto the popup canvas's navigation stack, with popupname choosing
		// the content.
		NavigationController c_n = mapController.popupCanvas.GetComponent<NavigationController>();
		GameObject helpPopup = Instantiate (simplePopup);
		simpleAnimatedPopupController ctrl = helpPopup.GetComponent<simpleAnimatedPopupController> ();
		ctrl.popupname = "tnt";
		c_n.Push (helpPopup);
	}

	public void onColorizerHelp()
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		NavigationController c_n = mapController.popupCanvas.GetComponent<NavigationController>();
		GameObject helpPopup = Instantiate (simplePopup);
		simpleAnimatedPopupController ctrl = helpPopup.GetComponent<simpleAnimatedPopupController> ();
		ctrl.popupname = "Colorizer";
		c_n.Push (helpPopup);
	}
}
