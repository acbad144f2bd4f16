/*
 * Plays the shop, purchases, rewarded videos, launch popups, interstitials and the rating popup
 * through player commands. It checks coins, user flags, engine log lines and which controllers can
 * be found. Shop starts a session and opens the coins shop, and ToMap restarts and goes to the
 * map. Do fails a test if a command returns any text, and Dispose fails it if the engine recorded
 * any error.
 */
using System;
using Assets.Code.BackendManagers;
using StandInPlayer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityStandIn;
using Xunit;
using Color = crashHex.crashHexColor;

namespace Game.Tests {
	// The shop, the ads and the launch popups as a player meets them.
	public class StoreJobTests : IDisposable {
		/// <summary>
		/// xUnit calls Dispose after each test, so an engine error fails the test even when all its
		/// assertions passed.
		/// </summary>
		public void Dispose() { Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors)); }

		// A new player closes the menu's first campaign popup and opens the shop from the coins widget.
		static coinsShopController Shop() {
			Session.Start();
			Do("wait 8", "call SpecialAdOfferPopupController.onClose", "wait 1", "call coinsWidgetController.onShowCoins", "wait 1");
			// Find returns null when the shop did not open, so a test using the result then fails
			// on first use.
			return Player.Find<coinsShopController>(null);
		}

		// Player commands that must each find their target.
		static void Do(params string[] commands) { Assert.Equal("", Session.Do(commands)); }

		/// <summary>
		/// Finds the i-th bundle row, or null past the last one, as Row(6) shows.
		/// </summary>
		static bundleItemController Row(int i) { return Player.Find<bundleItemController>(null, null, i); }

		/// <summary>
		/// Restarting before going to the map means the popups checked after it belong to a new
		/// session.
		/// </summary>
		static void ToMap() {
			Session.Restart();
			Do("wait 8", "call mainMenuController.onPlay", "wait 2");
		}

		[Fact]
		public void CoinsWidgetOpensTheShopWithPricesMarksKeptWhenAnOfferEndsAndRemoveAds() {
			coinsShopController shop = Shop();
			// Rows 0 to 5 exist and row 6 does not, so the shop lists six bundles priced from
			// $0.99 to $99.99.
			Assert.Equal("$0.99", Row(0).lbl_price.text);
			Assert.Equal("$99.99", Row(5).lbl_price.text);
			Assert.Null(Row(6));
			Assert.Equal("POPULAR", Row(2).lbl_extra.text);
			Assert.Equal("BEST DEAL", Row(5).lbl_extra.text);
			// The first row's mark is hidden while the offer runs, and ending the offer shows the
			// marks on rows 2 and 5.
			Assert.False(Row(0).xtra.gameObject.activeSelf);
			OffersManager.Instance.EndOffer();
			Assert.True(Row(2).xtra.gameObject.activeSelf);
			Assert.True(Row(5).xtra.gameObject.activeSelf);
			Assert.True(shop.noAdsObject.activeSelf);
			Assert.Equal("$2.99", shop.noadPrice.text);
			Assert.Equal("10 FREE COINS", shop.lbl_playvideo.text);
		}

		[Fact]
		public void BuyingABundleOrRemoveAdsComesBackUnpaidAndCreditsNothing() {
			Shop();
			int coins = CoinsManager.Instance.CurrentCoins;
			// Neither purchase is paid. The bundle purchase is only logged, and the remove-ads
			// purchase fails with PaymentDeclined.
			Do("call bundleItemController[3].onClick", "call coinsShopController.onRemoveAds");
			Assert.Contains("[Store] purchase " + Purchaser.kProductCoins4, Engine.Log);
			Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + Purchaser.kProductRemoveAds + "', PurchaseFailureReason: PaymentDeclined", Engine.Log);
			// Coins, the ads-removed flag and immunity are all unchanged, so the declined
			// purchases grant nothing.
			Assert.Equal(coins, CoinsManager.Instance.CurrentCoins);
			Assert.False(UserManager.Instance.Hasadsremoved);
			Assert.False(livesManager.Instance.isImmune);
		}

		[Fact]
		public void APaidPurchaseStillCreditsNothingBecauseTheReceiptIsRefused() {
			Shop();
			// With payments answered as paid, the purchase goes on to the receipt, which logs
			// Missing store. No coins are credited, no purchase flag is set and no purchase
			// transaction reaches the server.
			UnityPurchasing.AnswerPaidForTests(true);
			int coins = CoinsManager.Instance.CurrentCoins;
			Do("call bundleItemController[0].onClick");
			Assert.Contains("Missing store", Engine.Log);
			Assert.Equal(coins, CoinsManager.Instance.CurrentCoins);
			Assert.False(UserManager.Instance.HasMadePurchases);
			Assert.Empty(RestServer.Transactions.FindAll(t => t.Key == "TT_USER_MADE_PURCHASE"));
		}

		[Fact]
		public void RestoreSaysItIsNotSupportedHere() {
			Shop();
			Do("call coinsShopController.onRestore");
			// Restore only logs that it is not supported, and the Do call still requires the
			// handler to be found.
			Assert.Contains(Engine.Log, l => l.StartsWith("RestorePurchases FAIL. Not supported on this platform."));
		}

		[Fact]
		public void FreeCoinsVideoClosesTheShopAndGivesCoins() {
			Shop();
			int coins = CoinsManager.Instance.CurrentCoins;
			// After the wait the shop is closed and 10 coins are added. The widget label must show
			// the new total too.
			Do("call coinsShopController.onRewardedAd", "wait 2");
			Assert.Null(Player.Find<coinsShopController>(null));
			Assert.Equal(coins + 10, CoinsManager.Instance.CurrentCoins);
			Assert.Equal((coins + 10).ToString(), Player.Find<coinsWidgetController>(null).lbl_coins.text);
		}

		[Fact]
		public void MenuShowsTheSonyGiftOnceThenACoinOfferThenACampaign() {
			// The device model is set before Start and cleared in finally, so it cannot leak into
			// other tests even when an assertion fails.
			Environment.SetEnvironmentVariable("DEVICE_MODEL", "Sony Xperia Z5");
			try {
				Session.Start();
				while (UserManager.Instance.NSesions < 3) Session.Restart();
				int coins = CoinsManager.Instance.CurrentCoins;
				Do("wait 8", "call sonypopcontroller.onClose", "wait 2");
				// The gift pays out when its popup is closed: 200 coins plus the asserted helper
				// and anger powers.
				Assert.Equal(coins + 200, CoinsManager.Instance.CurrentCoins);
				Assert.Equal(3, DragonPowersManager.Instance.CurrentPower((int)DragonPower.DragonType.HELPER));
				Assert.Equal(1, DragonPowersManager.Instance.CurrentPower((int)DragonPower.DragonType.ANGER));
				bundleItemController offer = Player.Find<coinOffersController>(null).GetComponentInChildren<bundleItemController>();
				Assert.Equal(Purchaser.kProductCoins1a, offer.Product.InAppProduct.definition.id);
				Assert.Equal("$0.99  300 COINS", offer.lbl_description.text);
				// An expiry label starting with 23:59 means the offer has only just started.
				Assert.StartsWith("23:59:", offer.lbl_expires.text);
				// The campaign popup is absent while the coin offer is open and appears only after
				// the offer is closed.
				Assert.Null(Player.Find<SpecialAdOfferPopupController>(null));
				Do("call coinOffersController.onClose", "wait 2");
				Assert.NotNull(Player.Find<SpecialAdOfferPopupController>(null));
				Session.Restart();
				// On the next session neither the gift nor the campaign shows, and coins stay at
				// the earlier total, so the gift is not paid twice.
				Do("wait 9");
				Assert.Null(Player.Find<sonypopcontroller>(null));
				Assert.Null(Player.Find<SpecialAdOfferPopupController>(null));
				Assert.Equal(coins + 200, CoinsManager.Instance.CurrentCoins);
			} finally {
				Environment.SetEnvironmentVariable("DEVICE_MODEL", null);
			}
		}

		[Fact]
		public void ACampaignThatTurnsDueWhileTheMenuIsOpenShowsOnce() {
			Session.Start();
			// With no rewarded video available, the campaign popup is held back.
			IronSource.Agent.SetRewardedVideoAvailable(false);
			Do("wait 8");
			Assert.Null(Player.Find<SpecialAdOfferPopupController>(null));
			IronSource.Agent.SetRewardedVideoAvailable(true);
			// Making a video available while the menu is open shows the popup after one more wait.
			Do("wait 1");
			Assert.NotNull(Player.Find<SpecialAdOfferPopupController>(null));
			Session.Restart();
			// After a restart the popup does not return, because it was already shown.
			Do("wait 9");
			Assert.Null(Player.Find<SpecialAdOfferPopupController>(null));
		}

		[Fact]
		public void BackToTheMapAfterThreeLevelsAndTwoMinutesAnInterstitialShowsThenTheMascotWalksOnlyThisOnce() {
			// Starts level 1 and sets the count of levels since the last interstitial to 2. After
			// waiting 120, completing this level makes it the third level after two minutes.
			GameController gc = Play.Level(1);
			InterstitialsManager.Instance.LevelsFromLastInterstitial = 2;
			Do("wait 120");
			// All depths are zeroed, and then the chosen line gets depth 1 and a single color so
			// that dragging it completes the level.
			foreach (crashHex h in gc.map.Hexes.Values) h.Depth = 0;
			crashHex[] chain = Play.Line(gc, "0_-1", 5, 3);
			foreach (crashHex h in chain) h.Depth = 1;
			Play.Paint(Color.crashHexColorBlue, chain);
			Play.Drag(chain);
			Do("wait 12", "call levelCompleteController.onNext", "wait 0.1");
			Assert.Contains("[ironSource] interstitial", Engine.Log);
			// Showing the interstitial resets the level count to 0.
			Assert.Equal(0, InterstitialsManager.Instance.LevelsFromLastInterstitial);
			// The mascot's position is read before and after the walk, and the change shows that
			// it moved.
			Vector2 won = Play.Mascot();
			Do("wait 4");
			Assert.NotNull(Player.Find<dailyBonusPopController>(null));
			Vector2 walked = Play.Mascot();
			Assert.NotEqual(won, walked);
			// Entered from the menu, the map puts the mascot at the next level with no walk.
			Do("call dailyBonusPopController.onCollect", "wait 4", "call mapSceneController.onBack", "wait 1", "call mainMenuController.onPlay", "wait 0.2");
			// Finding the walked position again confirms the walk happened only that once.
			Assert.Equal(walked, Play.Mascot());
		}

		[Fact]
		public void SpecialAdOfferShowsOnTheMapWhenItsMinutesHavePassedAndItsVideoGivesCoins() {
			Play.Map();
			// Setting TotalMinutes to 10 makes the offer due, so it appears once the daily bonus
			// is collected.
			AdsLoader.Instance.TotalMinutes = 10;
			Do("call dailyBonusPopController.onCollect", "wait 5");
			int coins = CoinsManager.Instance.CurrentCoins;
			Do("call SpecialAdOfferPopupController.onGetIt", "wait 2");
			// The offer's video pays 50 coins and closes the popup, and the next map entry does
			// not bring it back.
			Assert.Equal(coins + 50, CoinsManager.Instance.CurrentCoins);
			Assert.Null(Player.Find<SpecialAdOfferPopupController>(null));
			ToMap();
			Assert.Null(Player.Find<SpecialAdOfferPopupController>(null));
		}

		[Fact]
		public void RatingShowsFromTheThirdSessionAndRemembersLaterAndRate() {
			// Start is session 1 and this restart is session 2, so the restart inside ToMap
			// reaches session 3, where the rating popup must show.
			Session.Start();
			Do("wait 1");
			Session.Restart();
			Do("wait 1");
			ToMap();
			Do("call dailyBonusPopController.onCollect", "wait 5");
			Assert.NotNull(Player.Find<ratingPopupController>(null));
			// Closing the popup postpones it, so the next map entry shows nothing.
			Do("call ratingPopupController.onClose", "wait 2");
			ToMap();
			Assert.Null(Player.Find<ratingPopupController>(null));
			ToMap();
			ToMap();
			// Do requires the popup to be present again after two further map entries.
			Do("call ratingPopupController.onRate", "wait 2");
			Assert.Contains(Engine.Log, l => l.StartsWith("[OpenURL] market://"));
			ToMap();
			Assert.Null(Player.Find<ratingPopupController>(null));
		}
	}
}
