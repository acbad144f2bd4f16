/*
 * Checks the economy managers directly, without screens. The test class listens for coin, lives
 * and offer events, and stored timestamps are rewritten so restarts see time as having passed.
 */
using System;
using Assets.Code.BackendManagers;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class EconomyTests : iCoinsManagerListener, iLivesManagerListener, DragonDiscountManager.IDragonOffersListener {
		/// <summary>
		/// Event counters filled by the listener callbacks; lastLives stays -1 until a lives event
		/// arrives.
		/// </summary>
		int coinsChanges, lastLives = -1, offersEnded;
		void iCoinsManagerListener.onCoinsChanged() { coinsChanges++; }
		void iLivesManagerListener.onLivesChanged(int lives) { lastLives = lives; }
		void DragonDiscountManager.IDragonOffersListener.onDragonOfferEnded() { offersEnded++; }

		/// <summary>
		/// Stores the time as DateTime ticks in a string, the form these manager keys are read back
		/// in.
		/// </summary>
		static void SetTime(string key, DateTime t) { PlayerPrefs.SetString(key, t.Ticks.ToString()); }

		[Fact]
		public void ReservationLowersBalanceOnlyAndBalanceIsKept() {
			Session.Start();
			CoinsManager c = CoinsManager.Instance;
			c.AddListener(this);
			c.AddUncommited(80);
			c.AddUncommited(60);
			c.AddUncommited(-60);
			c.RemoveCoins(50);
			Assert.Equal(150, c.CurrentCoins);
			// Worked numbers: 80 + 60 − 60 leaves 80 reserved, and 200 − 50 leaves 150 coins, so
			// the balance is 150 − 80 = 70. Each of the five calls raised one change event.
			Assert.Equal(70, c.CurrentBalance);
			c.ClearUncommited();
			Assert.Equal(150, c.CurrentBalance);
			Assert.Equal(5, coinsChanges);
			Session.Restart();
			// After a restart the balance equals the coins, so reservations are not kept while
			// coins are.
			Assert.Equal(150, CoinsManager.Instance.CurrentBalance);
		}

		[Fact]
		public void LivesStopAtNoneAndRegenerateFromSavedTimeAcrossRestart() {
			Session.Start();
			livesManager.Instance.DecreaseLives();
			livesManager.Instance.DecreaseLives();
			livesManager.Instance.DecreaseLives();
			Assert.StartsWith("29:", livesManager.Instance.timeTillNextLive());
			SetTime("livesRegenStart", DateTime.Now.AddMinutes(-65));
			Session.Restart();
			Assert.Equal(4, livesManager.Instance.CurrentLives);
			// Three losses leave 2 lives. A regeneration start 65 minutes back restores two
			// 30-minute lives, making 4, and 5 minutes into the next one leaves 24-something
			// minutes.
			Assert.StartsWith("24:", livesManager.Instance.timeTillNextLive());
			livesManager.Instance.AddListener(this);
			livesManager.Instance.AddLives(3);
			Assert.Equal(5, lastLives);
			Assert.Equal("", livesManager.Instance.timeTillNextLive());
			livesManager.Instance.DecreaseLives();
			Assert.StartsWith("29:", livesManager.Instance.timeTillNextLive());
			for (int i = 0; i < 5; i++) livesManager.Instance.DecreaseLives();
			Assert.Equal(0, livesManager.Instance.CurrentLives);
		}

		[Fact]
		public void ImmunityAddsUpAndEnds() {
			Session.Start();
			livesManager.Instance.MakeImmune(60);
			livesManager.Instance.MakeImmune(60);
			Assert.True(livesManager.Instance.isImmune);
			// Two 60-minute grants add up to just under two hours remaining.
			Assert.StartsWith("1:59:", livesManager.Instance.ImmuneMinutes());
			SetTime("livesImmuneEnd", DateTime.Now.AddMinutes(-1));
			Session.Restart();
			Assert.False(livesManager.Instance.isImmune);
			Assert.Equal("", livesManager.Instance.ImmuneMinutes());
		}

		// The first scene made the OffersTimer; the last discount started sessionsSinceLast sessions ago.
		static DragonDiscountManager Discount(int sessionsSinceLast) {
			// Sets the session of the last discount so that the current session count is
			// sessionsSinceLast past it.
			PlayerPrefs.SetInt("dragonOfferSession", UserManager.Instance.NSesions - sessionsSinceLast);
			return DragonDiscountManager.Instance;
		}

		[Fact]
		public void DiscountStartsEveryThirdSessionAndEnds() {
			Session.Start();
			Assert.False(Discount(2).ActiveOffer);
			Session.Restart();
			Assert.True(Discount(3).ActiveOffer);
			Assert.StartsWith("0:59:", DragonDiscountManager.Instance.TimeToExpire());
			Session.Restart();
			DragonDiscountManager d = Discount(0);
			Assert.True(d.ActiveOffer);
			d.AddListener(this);
			// Waiting 3601 simulated seconds outlasts the offer's one-hour expiry, so exactly one
			// end event arrives.
			Session.Do("wait 3601");
			Assert.Equal(1, offersEnded);
			Assert.False(d.ActiveOffer);
			Assert.Equal("", d.TimeToExpire());
		}
	}
}
