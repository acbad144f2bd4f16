/*
 * Calls the rewarded video manager and the coin offer manager directly, with the test class
 * registered as their listener to count callbacks. RestartToSession restarts until the session
 * count reaches n. OpenStore initializes purchasing and is called after each restart before
 * products or offers are read.
 */
using System;
using Assets.Code.BackendManagers;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class StoreTests : RewardedVideoManager.IRewardedVideoManagerListener, OffersManager.IOffersManagerListener {
		/// <summary>
		/// xUnit creates a new instance for each test, so both counters start at zero.
		/// </summary>
		int adsFinished, offersEnded;
		public void onAdFinished() { adsFinished++; }
		public void onOfferEnded() { offersEnded++; }

		/// <summary>
		/// Does nothing when the session count is already at n or above.
		/// </summary>
		static void RestartToSession(int n) {
			while (UserManager.Instance.NSesions < n) Session.Restart();
		}

		static void OpenStore() {
			Purchaser.Instance().InitializePurchasing();
		}

		[Fact]
		public void RewardedAdGrantsByPlacementAndTellsTheListenerOnlyForExtendLevel() {
			Session.Start();
			RewardedVideoManager rv = RewardedVideoManager.Instance;
			rv.Listener = this;
			int coins = CoinsManager.Instance.CurrentCoins;
			// Only ExtendLevel calls the listener: adsFinished is 1 after it and still 1 at the
			// end.
			rv.PlayRewardedAd("ExtendLevel");
			Assert.Equal(1, adsFinished);
			livesManager.Instance.DecreaseLives();
			int lives = livesManager.Instance.CurrentLives;
			// GetLife adds one life and no coins.
			rv.PlayRewardedAd("GetLife");
			Assert.Equal(lives + 1, livesManager.Instance.CurrentLives);
			Assert.Equal(coins, CoinsManager.Instance.CurrentCoins);
			int special = RemoteSettingsManager.Instance.GetInt("SpecialRewardedVideoCoins");
			rv.PlayRewardedAd("SpecialOffer");
			Assert.Equal(coins + special, CoinsManager.Instance.CurrentCoins);
			// An empty placement pays RewardedVideoCoins, read from remote settings, on top of the
			// special reward.
			rv.PlayRewardedAd("");
			Assert.Equal(coins + special + RemoteSettingsManager.Instance.GetInt("RewardedVideoCoins"), CoinsManager.Instance.CurrentCoins);
			Assert.Equal(1, adsFinished);
		}

		[Fact]
		public void CoinOfferStartsForIdlePlayersSwapsTheBundleAndEnds() {
			Session.Start();
			// In the third session with no purchase, the offer should start at OfferIndex 1. That
			// turns Products[0] into the coin offer with C1a coins.
			RestartToSession(3);
			OpenStore();
			Assert.False(ProductsManager.Instance.Products[0].IsCoinOffer);
			Assert.True(OffersManager.Instance.ShouldStartOffer());
			Assert.Equal(1, OffersManager.Instance.OfferIndex());
			CoinProduct p = ProductsManager.Instance.Products[0];
			Assert.Equal(Purchaser.kProductCoins1a, p.InAppProduct.definition.id);
			Assert.True(p.IsCoinOffer);
			Assert.Equal(RemoteSettingsManager.Instance.GetInt("C1a"), p.NCoins);
			Assert.Equal("$0.99", p.OriginalPriceString);
			Assert.StartsWith("23:59:", OffersManager.Instance.TimeToExpire());
			// Once the offer has started, ShouldStartOffer is false, so it is not started again.
			Assert.False(OffersManager.Instance.ShouldStartOffer());

			Session.Restart();
			OpenStore();
			// The active offer is kept across the restart.
			Assert.Equal(Purchaser.kProductCoins1a, OffersManager.Instance.ActiveOffer);
			OffersManager.Instance.AddListener(this);
			OffersManager.Instance.EndOffer();
			Assert.Equal(1, offersEnded);
			// Ending the offer clears the remaining time and turns Products[0] back into a normal
			// bundle.
			Assert.Equal("", OffersManager.Instance.TimeToExpire());
			Assert.False(ProductsManager.Instance.Products[0].IsCoinOffer);

			// A buyer of bundle 2 gets bundle 3's offer, three sessions after the purchase.
			OffersManager.Instance.LastPurchaseIndex = 1;
			// With purchase index 1 recorded at this session, two more sessions are not enough and
			// the third starts the offer. OfferIndex is then 3, so Products[OfferIndex - 1] is
			// Products[2].
			OffersManager.Instance.LastPurchaseSession = UserManager.Instance.NSesions;
			RestartToSession(UserManager.Instance.NSesions + 2);
			OpenStore();
			Assert.False(OffersManager.Instance.ShouldStartOffer());
			RestartToSession(UserManager.Instance.NSesions + 1);
			OpenStore();
			Assert.True(OffersManager.Instance.ShouldStartOffer());
			p = ProductsManager.Instance.Products[OffersManager.Instance.OfferIndex() - 1];
			Assert.Equal(Purchaser.kProductCoins3a, p.InAppProduct.definition.id);
			Assert.Equal(RemoteSettingsManager.Instance.nCoinsOfPurchases[2], p.NCoins);
			Assert.Equal("$9.99", p.OriginalPriceString);
			PlayerPrefs.SetString("coinOfferEnd", DateTime.Now.Ticks.ToString()); // its day is over
			Session.Restart();
			// With the stored end set to now, the next session finds the offer expired and has no
			// active offer.
			Assert.Equal("", OffersManager.Instance.ActiveOffer);
		}
	}
}
