/*
 * Runs the level-failed popup. Start counts the enabled tiles left by depth, lays out one icon per
 * non-empty depth, localizes the text and logs the failure. It also reads the move counts and coin
 * price from remote settings and starts level-over music that switches track four seconds later.
 * The player can buy more moves with coins or a rewarded ad, replay, or go to the map; each of
 * these starts the dragon pop's exit with a tag. onAnimationComplete then extends the game (0 for
 * coins, 4 for the ad), replays (1) or loads the map (3), taking a life on the last two unless
 * immune.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics.Experimental;
using RewardedVideoManager = Assets.Code.BackendManagers.RewardedVideoManager;
using CoinsManager = Assets.Code.BackendManagers.CoinsManager;

public class levelFailedController : MonoBehaviour, animationEventsListener, RewardedVideoManager.IRewardedVideoManagerListener
{
	public GameController gameController ;
	public Text lbl_title;
	public Text lbl_subtitle;
	public Text lbl_lefttitle;
	public Text lbl_retrysubtitle;
	public Text lbl_map;
	public Text lbl_retry;
	public Text lbl_watchvideo;
	public Text lbl_nCoinsMoves;
	public Text lbl_nCoinsPrice;
	public Text lbl_nAdMoves;
	public Text[] lbl_n;
	public GameObject[] tile_n;
	/// <summary>
	/// Read from remote settings in Start; the buy handlers and onAnimationComplete use these
	/// cached values, so a later settings change does not alter an open popup.
	/// </summary>
	int nCoinsMoves;
	int nAdMoves;
	int nCoinsPrice;
	public Image im_heart1;
	public Image im_heart2;
	public GameObject btnvideo;
	public Image bg;
	

	// Use this for initialization
	void Start () 
	{
		int[] nTiles = new int[4];

		foreach(crashHex hex in gameController.map.Hexes.Values)
		{
			// Depths 1 to 4 map to slots 0 to 3; disabled hexes and depth 0 are not counted.
			if (hex.Enabled && hex.Depth>0) nTiles[hex.Depth-1]++;
			
		}

		int nt=0;
		for(int i=0;i<4;i++)
		{
			if (nTiles[i] > 0) nt++;
			tile_n[i].gameObject.SetActive(nTiles[i] > 0);
			lbl_n[i].text = nTiles[i].ToString();
		}
		// Icons are centred with 260 between them. Example: three non-empty depths give nt = 3 and
		// x positions -260, 0 and 260.
		float finalpos = -130 * (nt - 1);
		for (int i = 0; i < 4; i++)
		{
			if (nTiles[i] > 0) 
			{
				tile_n [i].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (finalpos, -650f);
				finalpos+=130*2;
			}
		}

		lbl_title.text = LocalizationManager.GetString ("levelfailedtitle");
		lbl_subtitle.text = LocalizationManager.GetString ("levelfaileddescription");
		lbl_lefttitle.text = LocalizationManager.GetString ("levelremainingtitle");
		lbl_retrysubtitle.text = LocalizationManager.GetString ("levelkeepplaying");

		lbl_map.text = LocalizationManager.GetString ("map");
		lbl_retry.text = LocalizationManager.GetString ("retry");
		lbl_watchvideo.text = LocalizationManager.GetString ("watchvideo");




		AnalyticsEvent.LevelFail (GameManager.Instance.CurrentLevelIndex + 1);
		FacebookAnalyticsManager.LogFailedLevelEvent ((GameManager.Instance.CurrentLevelIndex + 1).ToString ());
		AchievementsManager.Instance.CheckLevelEndAchievments ();
		UserManager.Instance.SaveCounters ();

		nCoinsMoves = RemoteSettingsManager.Instance.GetInt ("LOMovesNumberCoins");
		nCoinsPrice = RemoteSettingsManager.Instance.GetInt ("LOMovesPrice");
		nAdMoves = RemoteSettingsManager.Instance.GetInt ("LOMovesNumberAd");

		lbl_nCoinsMoves.text = LocalizationManager.GetString ("nmoves").Replace ("#", nCoinsMoves.ToString ());
		lbl_nAdMoves.text = LocalizationManager.GetString ("nmoves").Replace ("#", nAdMoves.ToString ());
		lbl_nCoinsPrice.text = LocalizationManager.GetString ("ncoins").Replace ("#", nCoinsPrice.ToString ());
		if (livesManager.Instance.isImmune) {
			im_heart1.gameObject.SetActive (false);
			im_heart2.gameObject.SetActive (false);
		}
			
		// With no ad ready, the video button is hidden and the background is shortened to a height
		// of 1500.
		if (RewardedVideoManager.Instance.IsAvailable()) 
		{
			AnalyticsEvent.AdOffer (true, null, "ExtendLevel");
			FacebookAnalyticsManager.LogRewardedAdOffered ("ExtendLevel");
		} else {
			btnvideo.SetActive (false);
			RectTransform rt = bg.gameObject.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (rt.sizeDelta.x, 1500f);
		}


		gameController.StopMainAudio ();
		MusicManager.Instance.PlayLevelOver ();
		// The coin, ad, menu and replay handlers call CancelInvoke, so this track switch cannot
		// fire after the player has chosen one of them.
		Invoke ("PlayLevelOverNext", 4f);
	}

	void PlayLevelOverNext()
	{
		MusicManager.Instance.SetMusicImediatelly("level-failed");
		MusicManager.Instance.StartImediatelly ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	void OnDestroy()
	{
		// Clears the ad listener set in onBuyWithAds, so the ad manager is left without a
		// reference to this destroyed popup.
		RewardedVideoManager.Instance.Listener = null;
	}


	public void onBuyWithCoins() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		// The check uses the cached nCoinsPrice. On success the coins are removed before the exit
		// animation, and the moves are granted only in tag 0.
		if (CoinsManager.Instance.CurrentBalance >= nCoinsPrice) 
		{
			CancelInvoke ();
			CoinsManager.Instance.RemoveCoins (nCoinsPrice);
			MusicManager.Instance.StopImmediatelly ();
			// Bit 4 marks a coin-bought extension, and bit 3 marks an ad-bought one.
			gameController.levelMetrics.ExtraPurchasesBitfield |= 1 << 4;

			GetComponentInChildren<dragonPopController> ().Disapear (this, 0);
			NavigationItem navItem = GetComponent<NavigationItem> ();
			navItem.navigationController.WillPop ();


			UserManager.Instance.IncreaseCounter ("cntr_ressurect", false);
			AchievementsManager.Instance.CheckResourectedAchievment ();

		}
		else 
		{
			dragonPopController pop = GetComponentInChildren<dragonPopController> ();
			pop.ShowMessage (LocalizationManager.GetString ("nocoins"));
			GameObject coins = GetComponentInChildren<coinsWidgetController> ().gameObject;
			// DOComplete first finishes any running tween on the widget, so repeated taps restart
			// the shake from its resting scale instead of stacking shakes.
			coins.transform.DOComplete ();
			coins.transform.DOShakeScale (0.5f, 1);
		}

	}
	public void onBuyWithAds() 
	{
		if (RewardedVideoManager.Instance.IsAvailable()) 
		{
			CancelInvoke ();
			MusicManager.Instance.StopImmediatelly ();
			SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
			// onAdFinished, the listener callback, starts tag 4, which grants nAdMoves; the ad bit
			// is set as soon as the ad starts playing.
			RewardedVideoManager.Instance.Listener = this;
			gameController.levelMetrics.ExtraPurchasesBitfield |= 1 << 3;
			RewardedVideoManager.Instance.PlayRewardedAd ("ExtendLevel");
		}
	}
	public void onMenu() 
	{
		InterstitialsManager.Instance.LevelsFromLastInterstitial += 1;
		CancelInvoke ();
		MusicManager.Instance.StopImmediatelly ();
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));

		// The failed attempt is queued with its score and metrics JSON, and the queue is sent
		// before leaving; onReplay does the same.
		PendingsManager.Instance.AddPendingLevel (GameManager.Instance.CurrentLevelIndex, gameController.levelMetrics.CurrentScore, 0, false, gameController.levelMetrics.toJSON ());
		PendingsManager.Instance.SendPendings (String.Empty);
		GetComponentInChildren<dragonPopController> ().Disapear (this, 3);

		NavigationItem navItem = GetComponent<NavigationItem> ();
		navItem.navigationController.WillPop ();

	}
	public void onReplay() 
	{
		// Blocks a replay that would use the last life. Example: with one life, life is 0 and the
		// message shows; with two lives the replay proceeds and tag 1 takes one.
		int life = livesManager.Instance.CurrentLives - 1;
		if (life == 0 && livesManager.Instance.isImmune == false) {
			dragonPopController pop = GetComponentInChildren<dragonPopController> ();
			pop.ShowMessage (LocalizationManager.GetString ("nolives"));
		} else {

			CancelInvoke ();
			MusicManager.Instance.StopImmediatelly ();
			SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));

			PendingsManager.Instance.AddPendingLevel (GameManager.Instance.CurrentLevelIndex, gameController.levelMetrics.CurrentScore, 0, false, gameController.levelMetrics.toJSON ());
			PendingsManager.Instance.SendPendings (String.Empty);
			GetComponentInChildren<dragonPopController> ().Disapear (this, 1);
		}

	}
	/// <summary>
	/// Mirrors the coin path's resurrection counter and achievement check, then exits with tag 4 to
	/// grant the ad moves.
	/// </summary>
	public void onAdFinished()
	{
		UserManager.Instance.IncreaseCounter ("cntr_ressurect", false);
		AchievementsManager.Instance.CheckResourectedAchievment ();

		GetComponentInChildren<dragonPopController> ().Disapear (this, 4);
		NavigationItem navItem = GetComponent<NavigationItem> ();
		navItem.navigationController.WillPop ();

	}


	public void onAnimationComplete(int tag)
	{
		switch (tag) 
		{
		case 0:
			NavigationItem navItem = GetComponent<NavigationItem> (); 
			navItem.navigationController.Pop (); 
			MusicManager.Instance.Stop ();
			// Pop runs before ExtendGame adds nCoinsMoves; tag 4 does the same with nAdMoves.
			gameController.ExtendGame (nCoinsMoves);
			AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "lostGame", (float)nCoinsMoves, "Moves");
			FacebookAnalyticsManager.LogItemAquired ("Moves", "lostGame", nCoinsMoves);

			break;
		case 4:
			NavigationItem navItem4 = GetComponent<NavigationItem> (); 
			navItem4.navigationController.Pop (); 
			MusicManager.Instance.Stop ();
			gameController.ExtendGame (nAdMoves);
			AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "lostGame", (float)nAdMoves, "Moves");
			FacebookAnalyticsManager.LogItemAquired ("Moves", "lostGame", nAdMoves);

			break;
				
		case 1:
			// The life is taken here, after the exit animation. If that leaves none, the map loads
			// with the theme music instead of the pre-game popup.
			if(livesManager.Instance.isImmune==false) livesManager.Instance.DecreaseLives ();
			if (livesManager.Instance.CurrentLives > 0) 
			{
				NavigationItem navItem1 = GetComponent<NavigationItem> (); 
				NavigationController controller = navItem1.navigationController;
				GameObject nextPopup = UnityEngine.Object.Instantiate(gameController.pregamePop); 
				nextPopup.GetComponent<pregamePopupController> ().fromReplay = true;
				controller.Push (nextPopup); 
			}
			else
			{
				MusicManager.Instance.SetMusicImediatelly("ColorBuddies/ColorBuddiesTheme");
				SceneManager.LoadScene ("mapScene");
			
			}
			break;
		case 3:
			if(livesManager.Instance.isImmune==false) livesManager.Instance.DecreaseLives ();
			MusicManager.Instance.SetMusicImediatelly("ColorBuddies/ColorBuddiesTheme");
			SceneManager.LoadScene ("mapScene");
			break;
		}
	}
}
