/*
 * Each test opens level 1, gives itself a tnt, colorizer or dragon power, arms it through its
 * GameController button, and taps a cell. It then checks which cells lost a floor layer and how
 * the counters changed. Fire and AssertCleared share the steps and checks common to the five
 * dragon powers. The purchase tests start with no power and go through the dragon powerups popup,
 * checking coins and refusals.
 */
using System.Collections.Generic;
using Assets.Code.BackendManagers;
using StandInPlayer;
using Xunit;
using Color = crashHex.crashHexColor;

namespace Game.Tests {
	// The power-ups of a level: tnt, colorizer and the five dragon powers, and buying a dragon power.
	public class PowerUpTests {
		/// <summary>
		/// Gives one of the given dragon power on top of a fresh level 1.
		/// </summary>
		static GameController WithPower(int power) {
			GameController gc = Play.Level(1);
			DragonPowersManager.Instance.AddPower(power, 1);
			return gc;
		}

		// Fires a dragon power on a cell; the power is used up and its button shows it.
		static void Fire(GameController gc, string button, int power, crashHex target) {
			// The button arms the power and the tap fires it. After 3 s the count must be back to
			// 0, with one use recorded under the same index.
			Session.Do("call GameController." + button);
			Play.Tap(target);
			Session.Do("wait 3");
			Assert.Equal(0, DragonPowersManager.Instance.CurrentPower(power));
			Assert.Equal(1, gc.levelMetrics.DragonPowersUsed[power]);
		}

		static void AssertCleared(IEnumerable<crashHex> cells) {
			// The cell key is the failure message, so a failing run names the cell that was not
			// cleared.
			foreach (crashHex h in cells) Assert.True(h.Depth == 0, h.Key());
		}

		[Fact]
		public void TntClearsTheTappedPieceAndOneFloorLayer() {
			GameController gc = Play.Level(1);
			// Index 0 of the collected power-ups is tnt, the one onBroom arms.
			gc.levelMetrics.PowerupsCollected[0] = 1;
			crashHex target = Play.Cell(gc, "0_0");
			Session.Do("call GameController.onBroom");
			Play.Tap(target);
			Session.Do("wait 3");
			// The tapped cell keeps one layer, so tnt cleared a single floor layer there.
			Assert.Equal(1, target.Depth);
			Assert.Equal(1, gc.levelMetrics.PowerupsUsed[0]);
			Assert.Equal("0", gc.btn_brooms.GetComponent<powerupsButton>().lbl_count.text);
		}

		[Fact]
		public void WithoutTntTheButtonOpensHelpAndAnArmedButtonTappedAgainDisarms() {
			GameController gc = Play.Level(1);
			// With no tnt, the button opens the help popup titled TNT and does not arm.
			Session.Do("call GameController.onBroom", "wait 1");
			Assert.Equal("TNT", Player.Find<simpleAnimatedPopupController>(null).lbl_title.text);
			DragonPowersManager.Instance.AddPower(3, 1);
			// The wait lets the help popup finish closing before the dragon line is armed.
			Session.Do("call simpleAnimatedPopupController.onClose", "wait 1.2", "call GameController.onDragonLine");
			Assert.Equal(GameController.LevelStatus.levelStatusDragonLine, gc.Status);
			// Pressing the armed button again disarms it and puts the level back to active.
			Session.Do("call GameController.onDragonLine");
			Assert.Equal(GameController.LevelStatus.levelStatusActive, gc.Status);
		}

		[Fact]
		public void ColorizerPaintsTheTappedPiece() {
			GameController gc = Play.Level(1);
			gc.levelMetrics.PowerupsCollected[1] = 1;
			crashHex target = Play.Cell(gc, "0_0");
			Play.Paint(Color.crashHexColorBlue, target);
			// Colour choice 3 is red. The tap follows with no further wait, and the piece changes
			// at once.
			Session.Do("call GameController.onColorizer", "call GameController.onColorSelected 3", "wait 0.3");
			Play.Tap(target);
			Assert.Equal(Color.crashHexColorRed, target.Color);
			Assert.Equal(1, gc.levelMetrics.PowerupsUsed[1]);
		}

		[Fact]
		public void DragonBombClearsTheHexAndItsNeighbours() {
			GameController gc = WithPower(0);
			crashHex target = Play.Cell(gc, "0_0");
			List<crashHex> hit = new List<crashHex> { target };
			// The bomb's area is the target plus its neighbours, as returned by map.neighbours.
			foreach (Hex h in gc.map.neighbours(target)) hit.Add((crashHex)h);
			Fire(gc, "onDragonBomb", 0, target);
			AssertCleared(hit);
		}

		[Fact]
		public void DragonXClearsBothDiagonals() {
			GameController gc = WithPower(1);
			crashHex target = Play.Cell(gc, "0_0");
			List<crashHex> hit = new List<crashHex>();
			// For each of the four directions, two cells are taken going outward from the target's
			// neighbour. These are the two diagonals, without the target itself.
			foreach (int d in new int[] { 0, 1, 3, 4 }) hit.AddRange(Play.Line(gc, target.neighbor(d).Key(), d, 2));
			Fire(gc, "onDragonX", 1, target);
			AssertCleared(hit);
		}

		[Fact]
		public void DragonLineClearsTheStraightLine() {
			GameController gc = WithPower(3);
			crashHex target = Play.Cell(gc, "0_0");
			// Nine cells from key 0_-4 in direction 5 pass through the target at 0_0.
			List<crashHex> hit = new List<crashHex>(Play.Line(gc, "0_-4", 5, 9));
			Fire(gc, "onDragonLine", 3, target);
			AssertCleared(hit);
		}

		[Fact]
		public void DragonDiamondClearsEveryPieceOfTheTappedColour() {
			GameController gc = WithPower(2);
			crashHex target = Play.Cell(gc, "0_0");
			List<crashHex> hit = new List<crashHex>();
			// The colour's cells are gathered before firing, because the clearing changes the
			// board.
			foreach (crashHex h in gc.map.Hexes.Values) if (h.isPlayable && h.Color == target.Color) hit.Add(h);
			Fire(gc, "onDragonDiamond", 2, target);
			AssertCleared(hit);
		}

		[Fact]
		public void DragonPeakTakesTheFivePiecesTappedAndASecondTapDeselects() {
			GameController gc = WithPower(4);
			crashHex[] picks = Play.Line(gc, "0_-3", 5, 6);
			Session.Do("call GameController.onDragonPeak");
			Play.Tap(picks[5]);
			// The second tap on the same piece deselects it, so the counter is back to 0 of 5.
			Play.Tap(picks[5]);
			Assert.Equal("0/5", gc.x5_label.text);
			// The fifth pick fires the power, so the sixth cell is not expected to be cleared.
			for (int i = 0; i < 5; i++) Play.Tap(picks[i]);
			Session.Do("wait 3");
			Assert.Equal(0, DragonPowersManager.Instance.CurrentPower(4));
			AssertCleared(new List<crashHex>(picks).GetRange(0, 5));
		}

		[Fact]
		public void WithNoPowerLeftThePopupSellsOneForCoinsAndItIsUsableAtOnce() {
			GameController gc = Play.Level(1);
			int coins = CoinsManager.Instance.CurrentCoins;
			Session.Do("call GameController.onDragonBomb", "wait 1");
			dragonPowerupsPopupController popup = Player.Find<dragonPowerupsPopupController>(null);
			// The popup opens because no bomb is left, and it offers one for 50 coins.
			Assert.Equal("BUY FOR 50", popup.lbl_price1.text);
			// A second tap during the closing slide buys nothing more.
			Session.Do("call dragonPowerupsPopupController.onBuy1", "wait 0.5", "call dragonPowerupsPopupController.onBuy1", "wait 2");
			Assert.Equal(1, DragonPowersManager.Instance.CurrentPower(0));
			Assert.Equal(coins - 50, CoinsManager.Instance.CurrentCoins);
			// The first dragon button shows the count of power 0 and updates right after the
			// purchase.
			Assert.Equal("1", gc.btn_dragon1.GetComponent<powerupsButton>().lbl_count.text);
			Assert.Null(Player.Find<dragonPowerupsPopupController>(null));
			Session.Do("call GameController.onDragonBomb");
			// The bought bomb can be armed at once, without reopening the level.
			Assert.Equal(GameController.LevelStatus.levelStatusDragonBomb, gc.Status);
		}

		[Fact]
		public void APurchaseBeyondTheBalanceIsRefusedWithAMessage() {
			Play.Level(1);
			// This leaves exactly 10 coins, below the price.
			CoinsManager.Instance.RemoveCoins(CoinsManager.Instance.CurrentCoins - 10);
			Session.Do("call GameController.onDragonX", "wait 1", "call dragonPowerupsPopupController.onBuy1", "wait 0.5");
			Assert.Equal(0, DragonPowersManager.Instance.CurrentPower(1));
			// The refused purchase takes no coins and grants no power.
			Assert.Equal(10, CoinsManager.Instance.CurrentCoins);
			Assert.Equal("Not enough coins!", Player.Find<dragonPopController>(null).lbl_message.text);
		}
	}
}
