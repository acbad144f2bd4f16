/*
 * Drives the achievements screen through the scripted session. It earns or fakes progress, opens
 * the screen from the main menu, and checks each row's labels and buttons, then collecting,
 * sharing and returning.
 */
using Assets.Code.BackendManagers;
using StandInPlayer;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
	// The achievements screen from the main menu: progress, accomplished rows, collecting, sharing and back.
	public class AchievementJobTests {
		static achievementItemController Row(int i) { return Player.Find<achievementItemController>(null, null, i); }

		[Fact]
		public void ATntBlastThatEndsTheLevelShowsFirstBlastAccomplishedWithItsReward() {
			GameController gc = Play.Level(1);
			// Every cell is set to depth zero except the target, which gets depth one. One broom
			// (powerup index 0) is granted, so the broom tap on the target is the only play the
			// level needs.
			foreach (crashHex h in gc.map.Hexes.Values) h.Depth = 0;
			crashHex target = Play.Cell(gc, "0_0");
			target.Depth = 1;
			gc.levelMetrics.PowerupsCollected[0] = 1;
			Session.Do("call GameController.onBroom");
			Play.Tap(target);
			// The waits give the level-complete screen time to appear. The session then walks back
			// through the map to the main menu before opening achievements.
			Session.Do("wait 12", "call levelCompleteController.onNext", "wait 3", "call mapSceneController.onBack", "wait 1");
			Session.Do("call mainMenuController.onAchievements", "wait 1");
			achievementItemController blast = Row(0);
			Assert.Equal("COMPLETED", blast.lbl_progress.text);
			Assert.Equal("Reward: 50 coins!", blast.lbl_reward.text);
			Assert.True(blast.btn_collect.gameObject.activeSelf);
			// One session of ten.
			Assert.Equal("PROGRESS: 10%", Row(12).lbl_progress.text);
			Assert.False(Row(12).btn_collect.gameObject.activeSelf);
			// Engine.Errors holds every exception that Guard caught while the game ran. Any
			// swallowed failure therefore fails the test, and its traces become the message.
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}

		[Fact]
		public void CollectGivesEachRewardOnceThenShowsCollectedAndShareAndBackWork() {
			Session.Start();
			// The three counters are raised before Restart so the first three rows are already
			// accomplished when the screen is built from saved state.
			foreach (string c in new string[] { "cntr_tnts", "cntr_colorizers", "cntr_long_chain" }) UserManager.Instance.IncreaseCounter(c, true);
			Session.Restart();
			Session.Do("wait 8", "call mainMenuController.onAchievements", "wait 1");
			int coins = CoinsManager.Instance.CurrentCoins;
			Session.Do("call achievementItemController[0].onReward", "call achievementItemController[1].onReward", "call achievementItemController[2].onReward");
			Assert.Equal(coins + 50, CoinsManager.Instance.CurrentCoins);
			Assert.Equal(1, TockensManager.Instance.CurrentTockens);
			Assert.Equal(1, DragonPowersManager.Instance.CurrentPower(0));
			Session.Do("call achievementItemController.onFB", "call achievementItemController.onTwitter", "wait 0.5");
			Assert.Contains("[Facebook] ShareLink https://example.com/app/achievement?name=ach_firstblast&image=ach_firstblast ", Engine.Log);
			Assert.Contains("[OpenURL] https://twitter.com/intent/tweet?text=%23ColorBuddies%20ach_firstblast%20achievement%20acomplished%21&url=https%3A%2F%2Fexample.com%2Fapp%2Fachievement", Engine.Log);
			Session.Do("call achievementsScrollController.onBack", "wait 1");
			Assert.NotNull(Player.Find<mainMenuController>(null));
			Session.Do("call mainMenuController.onAchievements", "wait 1");
			for (int i = 0; i < 3; i++) {
				Assert.False(Row(i).btn_collect.gameObject.activeSelf);
				Assert.True(Row(i).img_collected.gameObject.activeSelf);
			}
			// Coins are checked again after reopening the screen, so rewards collected earlier are
			// not granted a second time when the rows are rebuilt.
			Assert.Equal(coins + 50, CoinsManager.Instance.CurrentCoins);
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}
	}
}
