/*
 * Plays the map-side economy through the scripted session and checks both what the widgets and
 * popups show and what the managers hold. The numbers assume a fresh save with 200 coins, which
 * the boost test's restored balance of 200 confirms.
 */
using System;
using Assets.Code.BackendManagers;
using StandInPlayer;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The economy as a player meets it on the map: lives, boosts, the dragon shop, the daily bonus, chests.
	public class EconomyJobTests {
		/// <summary>
		/// Finds the open popup of type T and reads the message label of the dragonPopController
		/// nested inside it, which is where refusals such as a lack of coins are shown.
		/// </summary>
		static string Message<T>() where T : Component { return Player.Find<T>(null).GetComponentInChildren<dragonPopController>().lbl_message.text; }

		[Fact]
		public void LivesWidgetShowsLostHeartsAndThePopupSellsLivesForCoins() {
			Play.Map();
			livesManager.Instance.DecreaseLives();
			livesManager.Instance.DecreaseLives();
			Session.Do("wait 1.1");
			livesWidget hearts = Player.Find<livesWidget>(null);
			// Two lives are lost, so heart index 3 shows the off sprite, and the timer shows the
			// first regeneration counting down from 29 minutes.
			Assert.Equal("heartoff", hearts.hearts[3].sprite.name);
			Assert.StartsWith("29:", hearts.lbl_time.text);
			Session.Do("call livesWidget.onAddHeart", "wait 1", "call livesPopupController.onBuy1");
			Assert.Equal(4, livesManager.Instance.CurrentLives);
			// One life costs 30 here: 200 coins drop to 170 and lives go from 3 to 4.
			Assert.Equal(170, CoinsManager.Instance.CurrentCoins);
			Session.Do("call livesPopupController.onBuyDay");
			Assert.Equal("Not enough coins!", Message<livesPopupController>());
			Assert.False(livesManager.Instance.isImmune);
			CoinsManager.Instance.AddCoins(100);
			Session.Do("call livesPopupController.onBuyDay", "wait 1.1");
			Assert.Equal(5, livesManager.Instance.CurrentLives);
			Assert.True(hearts.lbl_unlimited.gameObject.activeSelf);
			// The day pass is refused at 170 coins. After 100 more coins it succeeds: 270 minus
			// 250 leaves 20, the hearts refill to 5 and the unlimited label shows.
			Assert.Equal(20, CoinsManager.Instance.CurrentCoins);
		}

		[Fact]
		public void PregameBoostsReserveCoinsAndAreChargedWhenThePlayStarts() {
			Play.Map();
			Session.Do("call mapPrefabProxy.onSelect 0", "wait 1", "call localOffersButton[0].onClick");
			// Reserving the first offer lowers only the balance, from 200 to 140. The coins
			// themselves are charged later, when play starts.
			Assert.Equal(140, CoinsManager.Instance.CurrentBalance);
			// Level 1 has only the first slot unlocked.
			Session.Do("call localOffersButton[1].onClick");
			Assert.Equal(140, CoinsManager.Instance.CurrentBalance);
			Session.Do("call localSelectionButton[0].onClick");
			Assert.Equal(200, CoinsManager.Instance.CurrentBalance);
			Session.Do("call localOffersButton[1].onClick", "call pregamePopupController.onPlay", "wait 3");
			// After onPlay the coins fall to 120, and the level opens holding one broom, both in
			// its metrics and on the button label.
			Assert.Equal(120, CoinsManager.Instance.CurrentCoins);
			GameController gc = Player.Find<GameController>(null);
			Assert.Equal(1, gc.levelMetrics.CurrentPowerUps(0));
			Assert.Equal("1", gc.btn_brooms.GetComponent<powerupsButton>().lbl_count.text);
		}

		[Fact]
		public void DragonShopSellsPowersForCoinsAndRefusesWhenShort() {
			Play.Map();
			Session.Do("call mapSceneController.onDragons", "wait 1");
			DragonShopItemController bomb = Player.Find<DragonShopItemController>(null);
			Assert.Equal("50", bomb.price1.text);
			Assert.Equal("120", bomb.price3.text);
			Session.Do("call DragonShopItemController.onBuyOne", "call DragonShopItemController.onBuyThree");
			Assert.Equal("4", bomb.quantity.text);
			// One power costs 50 and three cost 120, so buying both from 200 leaves 30 coins and a
			// quantity of 4. The next three-pack is refused and the count stays 4.
			Assert.Equal(30, CoinsManager.Instance.CurrentCoins);
			Session.Do("call DragonShopItemController.onBuyThree");
			Assert.Equal(4, DragonPowersManager.Instance.CurrentPower(0));
			Assert.Equal("Not enough coins!", Player.Find<dragonShopController>(null).GetComponentInChildren<ropesController>().lbl_message.text);
		}

		static void LastBonus(int daysAgo) {
			DateTime d = DateTime.Now.AddDays(-daysAgo);
			// Writes the bonus date as unpadded local year-month-day, days in the past, so a
			// restart sees yesterday or an older gap.
			PlayerPrefs.SetString("lastBonusDate", d.Year + "-" + d.Month + "-" + d.Day);
		}

		[Fact]
		public void DailyBonusOncePerDayAStreakOnConsecutiveDaysAndAResetAfterAGap() {
			Play.Map();
			Session.Do("call dailyBonusPopController.onCollect", "wait 4");
			Assert.Equal(1, TockensManager.Instance.CurrentTockens);
			Assert.Null(Player.Find<dailyBonusPopController>(null));
			Session.Restart();
			Session.Do("wait 8", "call mainMenuController.onPlay", "wait 2");
			Assert.Null(Player.Find<dailyBonusPopController>(null));
			LastBonus(1);
			Session.Restart();
			Session.Do("wait 8", "call mainMenuController.onPlay", "wait 2", "call dailyBonusPopController.onCollect", "wait 4");
			// The second consecutive day's collect brings the coins to 201. A three-day gap then
			// puts the streak progress back to 1.
			Assert.Equal(201, CoinsManager.Instance.CurrentCoins);
			LastBonus(3);
			Session.Restart();
			Session.Do("wait 8", "call mainMenuController.onPlay", "wait 2");
			Assert.Equal(1, new DailyBonusManager().GetProgress());
		}

		[Fact]
		public void ChestOpensOnceTheStarsReachItsThresholdAndGivesItsPrize() {
			Session.Start();
			for (int i = 0; i < 2; i++) {
				GameManager.Instance.CurrentLevelIndex = i;
				// A top score on the first two levels gives enough stars to open chest6 but not
				// chest15.
				ScoreManager.Instance.CheckScore(100000, i, new LevelMetrics());
			}
			Session.Do("wait 8", "call mainMenuController.onPlay", "wait 2");
			chestController chest = Player.Find<chestController>("chest6");
			Assert.True(chest.btn_open.gameObject.activeSelf);
			Assert.False(Player.Find<chestController>("chest15").btn_open.gameObject.activeSelf);
			Session.Do("call chestController[1].onOpenChest", "wait 3");
			Assert.Equal(210, CoinsManager.Instance.CurrentCoins);
			Assert.True(ChestsManager.Instance.isOpened(6));
			Assert.False(chest.btn_open.gameObject.activeSelf);
		}
	}
}
