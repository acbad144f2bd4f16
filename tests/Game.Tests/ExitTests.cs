/*
 * Each test drives a freshly booted player through the ways a level ends: pause and its warning
 * popup, the level-failed popup, and the level-complete popup. Session.Do runs scripted commands
 * ("call" a controller method, "wait" seconds, "slide" a slider), and the results are read from
 * controllers found in the scene and from the manager singletons. Play.Level starts a new session
 * each time, so lives, coins and scores begin at a new player's values. The asserted count of 4
 * lives after one paid exit depends on that.
 */
using Assets.Code.BackendManagers;
using StandInPlayer;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
	// Every way out of a level: pause, level failed, level complete, and the lives they cost.
	public class ExitTests {
		/// <summary>
		/// Reads the refusal text from the ropes popup placed among the children of the first T
		/// that Player.Find returns. The caller must make sure that T is open.
		/// </summary>
		static string RopesMessage<T>() where T : Component { return Player.Find<T>(null).GetComponentInChildren<ropesController>().lbl_message.text; }
		/// <summary>
		/// Does the same for the dragon pop-up message. Level-failed and purchase refusals use this
		/// popup instead of the ropes popup.
		/// </summary>
		static string DragonMessage<T>() where T : Component { return Player.Find<T>(null).GetComponentInChildren<dragonPopController>().lbl_message.text; }

		[Fact]
		public void PauseSavesAndAppliesTheVolumesAndContinueCloses() {
			GameController gc = Play.Level(1);
			// The sliders are moved while the pause popup is open. The music value takes effect at
			// once, as the next assert shows on GetVolumes()[0].
			Session.Do("call GameController.onPause", "wait 1", "slide sld_music 0.2", "slide sld_effects 0.7");
			Assert.Equal(0.2f, gc.GetVolumes()[0]);
			Session.Do("call PauseController.onContinue", "wait 1");
			// Continue must destroy the pause popup. The effects volume is only checked once the
			// popup has closed.
			Assert.Null(Player.Find<PauseController>(null));
			Assert.Equal(0.7f, SoundEffectsManager.Instance.Volume);
			// Opening pause again proves that the volumes were saved and not just applied: the new
			// sliders start at 0.2 and 0.7.
			Session.Do("call GameController.onPause", "wait 1");
			Assert.Equal(0.2f, Player.Find<PauseController>(null).sld_music.value);
			Assert.Equal(0.7f, Player.Find<PauseController>(null).sld_effects.value);
		}

		[Fact]
		public void RestartGoesThroughTheWarningCostsALifeAndOpensAPregamePopup() {
			Play.Level(1);
			// Restart does not restart straight away. It first opens the lose-a-life warning, and
			// its text is checked exactly, newline included.
			Session.Do("call GameController.onPause", "wait 1", "call PauseController.onRestart", "wait 1");
			Assert.Equal("If you restart now\nyou will lose a life.", Player.Find<loseLevelWarningController>(null).maintext.text);
			Session.Do("call loseLevelWarningController.onQuit", "wait 1");
			// Confirming the warning takes one life. The pregame popup that opens is marked as
			// coming from a replay.
			Assert.Equal(4, livesManager.Instance.CurrentLives);
			Assert.True(Player.Find<pregamePopupController>(null).fromReplay);
		}

		[Fact]
		public void MenuGoesThroughTheWarningToTheMapForALifeUnlessImmune() {
			Play.Level(1);
			Session.Do("call GameController.onPause", "wait 1", "call PauseController.onMenu", "wait 1", "call loseLevelWarningController.onQuit", "wait 1");
			Assert.Equal("mapScene", Engine.CurrentScene);
			Assert.Equal(4, livesManager.Instance.CurrentLives);
			// With immunity granted, the same exit below skips the warning step: there is no
			// onQuit call. It still reaches the map, and lives stay at 4.
			livesManager.Instance.MakeImmune(60);
			// This gets back into a level from the map by selecting the first level and pressing
			// play. Then it pauses and leaves by the menu again.
			Session.Do("call mapPrefabProxy.onSelect 0", "wait 1", "call pregamePopupController.onPlay", "wait 2", "call GameController.onPause", "wait 1", "call PauseController.onMenu", "wait 1");
			Assert.Equal("mapScene", Engine.CurrentScene);
			Assert.Equal(4, livesManager.Instance.CurrentLives);
		}

		[Fact]
		public void RestartWithoutLivesIsRefused() {
			Play.Level(1);
			// Enough decreases to leave no lives before the restart is attempted.
			for (int i = 0; i < 5; i++) livesManager.Instance.DecreaseLives();
			// There is no wait after onRestart. The refusal appears in the pause popup's ropes
			// message at once, and no warning opens.
			Session.Do("call GameController.onPause", "wait 1", "call PauseController.onRestart");
			Assert.Equal("NOT ENOUGH LIVES", RopesMessage<PauseController>());
		}

		[Fact]
		public void BuyingMovesWithCoinsPutsTheLevelBackInPlayAndIsRefusedWhenShort() {
			GameController gc = Play.Level(1);
			// LastMove(false) sets the allowance to one more than the moves used, so its drag ends
			// the level as failed.
			Play.LastMove(gc, false);
			Session.Do("call levelFailedController.onBuyWithCoins", "wait 2");
			// 110 is the balance left after paying for the moves. The level is back in play with 5
			// moves on the counter, because all earlier moves were used.
			Assert.Equal(110, CoinsManager.Instance.CurrentCoins);
			Assert.Equal(GameController.LevelStatus.levelStatusActive, gc.Status);
			Assert.Equal("5", gc.lbl_movements.text);
			Play.LastMove(gc, false);
			// Removing 100 of the 110 coins leaves 10, too few for the purchase. The refusal is
			// shown by the dragon pop-up without a wait.
			CoinsManager.Instance.RemoveCoins(100);
			Session.Do("call levelFailedController.onBuyWithCoins");
			Assert.Equal("Not enough coins!", DragonMessage<levelFailedController>());
		}

		[Fact]
		public void AWatchedAdAddsItsMovesToTheLevel() {
			GameController gc = Play.Level(1);
			Play.LastMove(gc, false);
			Session.Do("call levelFailedController.onBuyWithAds", "wait 2");
			Assert.Equal(GameController.LevelStatus.levelStatusActive, gc.Status);
			// An ad grants 3 moves, against the 5 that coins buy.
			Assert.Equal("3", gc.lbl_movements.text);
		}

		[Fact]
		public void ReplayCostsALifeStartsWithTheLevelsMovesAndIsRefusedAtTheLast() {
			GameController gc = Play.Level(1);
			Play.LastMove(gc, false);
			// One ad purchase is spent first, so the second failure shows that replay still offers
			// the level's own allowance.
			Session.Do("call levelFailedController.onBuyWithAds", "wait 2");
			Play.LastMove(gc, false);
			Session.Do("call levelFailedController.onReplay", "wait 2");
			// Replay takes a life, and the new game starts from the level's 20 moves rather than
			// from any bought moves.
			Assert.Equal(4, livesManager.Instance.CurrentLives);
			Assert.True(Player.Find<pregamePopupController>(null).fromReplay);
			Session.Do("call pregamePopupController.onPlay", "wait 2");
			Assert.Equal("20", Player.Find<GameController>(null).lbl_movements.text);
			for (int i = 0; i < 3; i++) livesManager.Instance.DecreaseLives();
			gc = Play.Level(1);
			// Play.Level started a new session just before this. Four decreases after that leave
			// the last life, so the replay below is refused with "No lives left!".
			for (int i = 0; i < 4; i++) livesManager.Instance.DecreaseLives();
			Play.LastMove(gc, false);
			Session.Do("call levelFailedController.onReplay");
			Assert.Equal("No lives left!", DragonMessage<levelFailedController>());
		}

		[Fact]
		public void MapFromTheFailedLevelCostsALife() {
			GameController gc = Play.Level(1);
			Play.LastMove(gc, false);
			// Going to the map from the failed popup costs a life directly, without a warning
			// step.
			Session.Do("call levelFailedController.onMenu", "wait 2");
			Assert.Equal("mapScene", Engine.CurrentScene);
			Assert.Equal(4, livesManager.Instance.CurrentLives);
		}

		[Fact]
		public void CompletingAWorldsLastLevelShowsTheStarsThenTheMascotWalksOnAndTheLockOpens() {
			// Level 5 is the last level of the first world. The score is raised before the winning
			// move so that more than one star is earned.
			GameController gc = Play.Level(5);
			gc.levelMetrics.CurrentScore = 20000;
			Play.LastMove(gc, true);
			levelCompleteController complete = Player.Find<levelCompleteController>(null);
			// Stars light one at a time. At 1.5 s only the first is on, and one second later the
			// second is on while the third is still off.
			Session.Do("wait 1.5");
			Assert.Same(complete.star_on, complete.stars[0].sprite);
			Assert.NotSame(complete.star_on, complete.stars[1].sprite);
			Session.Do("wait 1");
			Assert.Same(complete.star_on, complete.stars[1].sprite);
			Assert.NotSame(complete.star_on, complete.stars[2].sprite);
			// After onNext and the walk, the map shows the first world's lock hidden (scale zero)
			// and its unlocked marker at full size.
			Session.Do("call levelCompleteController.onNext", "wait 5");
			Assert.Equal("mapScene", Engine.CurrentScene);
			Assert.Equal(new Vector2(-250, 2048 + 1024 - 850 + 306), Play.Mascot());
			Assert.Equal(Vector3.one, Player.Find<locksToggler>("unlocked0").transform.localScale);
			Assert.Equal(Vector3.zero, Player.Find<locksToggler>("lock0").transform.localScale);
		}

		[Fact]
		public void AfterTheLastLevelTheMascotStaysOnIt() {
			// Level 11 is the game's last level. Leaving the map and coming back must leave the
			// mascot where it was, with no engine errors logged.
			GameController gc = Play.Level(11);
			Play.LastMove(gc, true);
			Session.Do("wait 3", "call levelCompleteController.onNext", "wait 5");
			Vector2 mascot = Play.Mascot();
			Session.Do("call mapSceneController.onBack", "wait 1", "call mainMenuController.onPlay", "wait 0.2");
			Assert.Equal(mascot, Play.Mascot());
			// Any errors are joined into the failure message so that a failing run shows them.
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}

		[Fact]
		public void ShareAndTweetOfACompletedLevelReachTheStandIns() {
			GameController gc = Play.Level(1);
			Play.LastMove(gc, true);
			Session.Do("call levelCompleteController.onFbShare", "call levelCompleteController.onTweet");
			// The level played has index 1, but the shared link and the tweet name level 2.
			// StartsWith allows text after the expected prefix.
			Assert.Contains(Engine.Log, l => l.StartsWith("[Facebook] ShareLink https://example.com/app/level?l=2"));
			Assert.Contains(Engine.Log, l => l.StartsWith("[OpenURL] https://twitter.com/intent/tweet?text=I%27ve%20just%20finished%20Level%202"));
		}
	}
}
