/*
 * Each test starts a session and drives it with text commands through Session.Do. It then checks
 * the engine's current scene, the controllers the player can find, or the text of a menu dump. The
 * commands wait past the splash before calling menu, map and popup handlers by name.
 */
using StandInPlayer;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
	// The user's first steps through the scenes, as the player builds them.
	public class StartTests {
		[Fact]
		public void SplashGoesOnToTheMenuWithLocalizedTexts() {
			Session.Start();
			// The first scene is still current after the first wait and the menu is current after
			// one more, so the splash ends between these two totals.
			Session.Do("wait 7");
			Assert.Equal(Player.FirstScene, Engine.CurrentScene);
			Session.Do("wait 1");
			Assert.Equal("mainMenuScene", Engine.CurrentScene);
			// The dump is searched for the label inside quotation marks, so the match needs those
			// marks as well as the text.
			Assert.Contains("\"PLAY!\"", Session.Do("dump menu"));
			Assert.Contains("LOG IN AND GET 100 COINS", Session.Do("dump menu"));
		}

		[Fact]
		public void MenuOpensAndClosesSettingsSocialAndTheAchievementsScreen() {
			Session.Start();
			Session.Do("wait 8", "call mainMenuController.onSettings", "wait 1");
			Assert.Equal("SETTINGS", Player.Find<settingsController>(null).lbl_title.text);
			Session.Do("call settingsController.onClose", "wait 1", "call mainMenuController.onSocial", "wait 1");
			// Once settings is closed, Find returns null for it, and social is found in its place.
			Assert.Null(Player.Find<settingsController>(null));
			Assert.NotNull(Player.Find<socialController>(null));
			Session.Do("call socialController.onClose", "wait 1");
			Assert.Null(Player.Find<socialController>(null));
			Session.Do("call mainMenuController.onAchievements", "wait 1");
			Assert.Equal("achievementsScene", Engine.CurrentScene);
			Session.Do("call achievementsScrollController.onBack", "wait 1");
			Assert.Equal("mainMenuScene", Engine.CurrentScene);
		}

		[Fact]
		public void MapLevelLeadsThroughThePregamePopupToABoardOfPieces() {
			Session.Start();
			Session.Do("wait 8", "call mainMenuController.onPlay", "wait 2", "call mapPrefabProxy.onSelect 0", "wait 1");
			Assert.Equal("LEVEL 1", Player.Find<pregamePopupController>(null).lbl_level.text);
			Session.Do("call pregamePopupController.onPlay", "wait 3");
			GameController gc = Player.Find<GameController>(null);
			// Level 1's board must hold 63 hexes. Each hex needs a state handler and a color in
			// the range 1 to nColors, so a value of 0 fails.
			Assert.Equal(63, gc.map.Hexes.Count);
			foreach (crashHex h in gc.map.Hexes.Values) {
				Assert.InRange((int)h.Color, 1, gc.levelInfo.nColors);
				Assert.NotNull(h.currentStateHandler);
			}
			Assert.Equal("1", gc.lbl_level.text);
			// The joined engine errors become the failure message, so a failing run shows what was
			// reported.
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}
	}
}
