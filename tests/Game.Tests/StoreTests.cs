using System;
using Assets.Code.BackendManagers;
using StandInPlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
	public class StoreTests : RewardedVideoManager.IRewardedVideoManagerListener, OffersManager.IOffersManagerListener {
		int adsFinished, offersEnded;
		public void onAdFinished() { adsFinished++; }
		public void onOfferEnded() { offersEnded++; }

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
			rv.PlayRewardedAd("ExtendLevel");
			Assert.Equal(1, adsFinished);
			livesManager.Instance.DecreaseLives();
			int lives = livesManager.Instance.CurrentLives;
			rv.PlayRewardedAd("GetLife");
			Assert.Equal(lives + 1, livesManager.Instance.CurrentLives);
			Assert.Equal(coins, CoinsManager.Instance.CurrentCoins);
			int special = RemoteSettingsManager.Instance.GetInt("SpecialRewardedVideoCoins");
			rv.PlayRewardedAd("SpecialOffer");
			Assert.Equal(coins + special, CoinsManager.Instance.CurrentCoins);
			rv.PlayRewardedAd("");
			Assert.Equal(coins + special + RemoteSettingsManager.Instance.GetInt("RewardedVideoCoins"), CoinsManager.Instance.CurrentCoins);
			Assert.Equal(1, adsFinished);
		}

		// Back from a level, the map shows a due interstitial first and goes on (to the daily bonus) after it.
		[Fact]
		public void InterstitialWaitsForLevelsMinutesAndAdsThenTheMapGoesOn() {
			Session.Start();
			Session.Do("wait 8");
			InterstitialsManager im = InterstitialsManager.Instance;
			Assert.False(im.TryToShowInterstitial(null)); // no levels, no minutes, none loaded
			im.isLoadingInterstitial = true;
			IronSource.Agent.loadInterstitial();
			Assert.False(im.isLoadingInterstitial);
			im.LevelsFromLastInterstitial = 2;
			im.MinutesFromLastInterstitial = 5;
			Assert.False(im.TryToShowInterstitial(null));
			im.LevelsFromLastInterstitial = 3;
			im.MinutesFromLastInterstitial = 1;
			Assert.False(im.TryToShowInterstitial(null));
			UserManager.Instance.Hasadsremoved = true;
			im.MinutesFromLastInterstitial = 2;
			Assert.False(im.TryToShowInterstitial(null));
			UserManager.Instance.Hasadsremoved = false;
			Assert.True(IronSource.Agent.isInterstitialReady());

			GameManager.Instance.mapFromGame = true;
			SceneManager.LoadScene("mapScene");
			Session.Do("wait 0.05");
			Assert.False(IronSource.Agent.isInterstitialReady());
			Assert.Equal(0, im.LevelsFromLastInterstitial);
			Assert.Equal(0, im.MinutesFromLastInterstitial);
			Session.Do("wait 4");
			Assert.NotNull(Player.Find<dailyBonusPopController>(null));
		}

		[Fact]
		public void CoinOfferStartsForIdlePlayersSwapsTheBundleAndEnds() {
			Session.Start();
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
			Assert.False(OffersManager.Instance.ShouldStartOffer());

			Session.Restart();
			OpenStore();
			Assert.Equal(Purchaser.kProductCoins1a, OffersManager.Instance.ActiveOffer);
			OffersManager.Instance.AddListener(this);
			OffersManager.Instance.EndOffer();
			Assert.Equal(1, offersEnded);
			Assert.Equal("", OffersManager.Instance.TimeToExpire());
			Assert.False(ProductsManager.Instance.Products[0].IsCoinOffer);

			// A buyer of bundle 2 gets bundle 3's offer, three sessions after the purchase.
			OffersManager.Instance.LastPurchaseIndex = 1;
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
			Assert.Equal("", OffersManager.Instance.ActiveOffer);
		}

		[Fact]
		public void RatingFromTheThirdSessionAgainThreeAfterLaterNeverAfterNo() {
			Session.Start();
			RatingManager.Instance.Increase();
			RatingManager.Instance.Increase();
			Assert.False(RatingManager.Instance.ShouldShow());
			RatingManager.Instance.Increase();
			Assert.True(RatingManager.Instance.ShouldShow());
			RatingManager.Instance.onLater();
			Session.Restart();
			RatingManager.Instance.Increase();
			RatingManager.Instance.Increase();
			Assert.False(RatingManager.Instance.ShouldShow());
			RatingManager.Instance.Increase();
			Assert.True(RatingManager.Instance.ShouldShow());
			RatingManager.Instance.neverAgain();
			Session.Restart();
			RatingManager.Instance.Increase();
			Assert.False(RatingManager.Instance.ShouldShow());
		}
	}
}
