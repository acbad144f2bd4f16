/*
 * These tests drive login, settings, music, the social popup and the friends bar through their
 * controllers. They check the records sent to RestServer and the level's debug buttons for sending
 * and asking state and history. Outside effects are read from Engine.Log lines, and server records
 * from RestServer.Transactions. Menu, LastId and Chain are helpers shared by the tests.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Code.BackendManagers;
using StandInPlayer;
using UnityStandIn;
using UnityEngine;
using Xunit;
using Color = crashHex.crashHexColor;

namespace Game.Tests {
	// Login, settings and music, the social popup, the friends bar, records for the server, and the level's debug
	// buttons that send and ask its state and history.
	public class SocialJobTests {
		// The main menu with the launch offer closed: a new player, or a restart.
		static void Menu(bool fresh = true) {
			// A fresh start gets its own data folder, and a restart reuses the saved data.
			if (fresh) Session.Start(); else Session.Restart();
			// Boot takes 8 s, and then the launch offer that covers the menu is closed.
			Session.Do("wait 8", "call SpecialAdOfferPopupController.onClose", "wait 1");
		}

		static string FbText() { return Player.Find<settingsController>(null).lbl_fbtext.text; }

		// The id the server gave the last transaction, as RestInterface logs its response.
		static string LastId() {
			// Finds the last logged response containing "resobject" and returns the digits after
			// "id":. This gives an empty string when no id is present. If no line matches, r is
			// null and Regex.Match throws.
			string r = Engine.Log.FindLast(l => l.Contains("\"resobject\""));
			return Regex.Match(r, "\"id\":(\\d+)").Groups[1].Value;
		}

		// A move on the board as dealt: a piece between two neighbours of its colour.
		static crashHex[] Chain(GameController gc) {
			// This walks the dealt board without repainting it. Cells that cannot be played are
			// skipped, as are the undefined and "all" colours.
			foreach (crashHex h in gc.map.Hexes.Values) {
				if (!h.isPlayable || h.Color == Color.crashHexColorUndefined || h.Color == Color.crashHexColorAll) continue;
				crashHex[] c = { null, h, null };
				foreach (crashHex n in gc.map.neighboursWallsFiltered(h)) {
					// The first matching neighbour goes to slot 0 and later ones to slot 2, so
					// slot 2 ends up with the last match. The cell sits in the middle, so the drag
					// goes neighbour, cell, neighbour, each step adjacent.
					if (n.isPlayable && n.Color == h.Color) c[c[0] == null ? 0 : 2] = n;
				}
				if (c[2] != null) return c;
			}
			// Returns null when no cell has two neighbours of its own colour.
			return null;
		}

		[Fact]
		public void MapButtonAndSettingsLogInAndOutWithButtonAndLabelFollowingAndOneLoginReward() {
			Play.Map();
			// The expected balance is computed before login and includes the login reward from the
			// remote settings.
			int paid = CoinsManager.Instance.CurrentCoins + RemoteSettingsManager.Instance.GetInt("LoginRewardCoins");
			Session.Do("call mapSceneController.onFBLogin");
			// Logging in from the map hides the map's login button.
			Assert.False(Player.Find<mapSceneController>(null).btn_fb.activeSelf);
			Assert.Equal(paid, CoinsManager.Instance.CurrentCoins);
			Session.Do("call mapSceneController.onBack", "wait 1", "call mainMenuController.onSettings", "wait 1");
			Assert.Equal("Log Out", FbText());
			Session.Do("call settingsController.onFB", "wait 0.5");
			Assert.Equal("Log In", FbText());
			// Offline, the picture download fails and the picture kept from the first login stays.
			RestServer.Offline = true;
			Session.Do("call settingsController.onFB", "wait 0.5");
			// Logging in again while offline still shows Log Out. The reward is not paid a second
			// time, and the picture from the first login is kept.
			Assert.Equal("Log Out", FbText());
			Assert.Equal(paid, CoinsManager.Instance.CurrentCoins);
			Assert.NotNull(UserManager.Instance.Myself.PictureImage);
		}

		[Fact]
		public void SettingsSaveTheVolumesOnClose() {
			Menu();
			Session.Do("call mainMenuController.onSettings", "wait 1", "slide sld_music 0.2");
			// The music slider applies at once. The effects value is checked after close, and both
			// must survive a restart.
			Assert.Equal(0.2f, MusicManager.Instance.Volume);
			Session.Do("slide sld_effects 0.8", "call settingsController.onClose", "wait 2");
			Assert.Equal(0.8f, SoundEffectsManager.Instance.Volume);
			Assert.Null(Player.Find<settingsController>(null));
			// A restart on the same data, after which the reopened settings must show the saved
			// slider values.
			Menu(false);
			Session.Do("call mainMenuController.onSettings", "wait 1");
			settingsController s = Player.Find<settingsController>(null);
			Assert.Equal(0.2f, s.sld_music.value);
			Assert.Equal(0.8f, s.sld_effects.value);
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}

		[Fact]
		public void SettingsCloseOverTheLaunchOfferThatHasNoRopes() {
			Session.Start();
			// The launch offer is left open, so settings opens and closes over it. The offer must
			// stay, and no errors may be logged.
			Session.Do("wait 8", "call mainMenuController.onSettings", "wait 1", "call settingsController.onClose", "wait 2");
			Assert.Null(Player.Find<settingsController>(null));
			Assert.NotNull(Player.Find<SpecialAdOfferPopupController>(null));
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}

		[Fact]
		public void MusicChangedAgainDuringACrossfadeEndsWithTheNewTrackAlonePlaying() {
			Menu();
			// The second SetMusic call comes one second into the first change. After 4 s, only the
			// new track may be playing.
			Session.Do("call MusicManager.SetMusic level-failed", "wait 1", "call MusicManager.SetMusic ColorBuddies/ColorBuddiesTheme", "wait 4");
			Assert.True(MusicManager.Instance.Music != null);
			Assert.EndsWith("ColorBuddiesTheme", MusicManager.Instance.Music.clip.name);
			// Exactly one AudioSource on the manager is still playing, so the older source was
			// stopped.
			Assert.Single(MusicManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying);
		}

		[Fact]
		public void SettingsSwitchBetweenEnglishAndTheDeviceLanguage() {
			Menu();
			Session.Do("call mainMenuController.onSettings", "wait 1", "call settingsController.onEnglish");
			// Language index 1 is English, and index 0 is the device language.
			Assert.Equal(1, LocalizationManager.Manager.GetSelectedLanguageIndex());
			Assert.Equal("SETTINGS", Player.Find<settingsController>(null).lbl_title.text);
			Session.Do("call settingsController.onLocalLang");
			Assert.Equal(0, LocalizationManager.Manager.GetSelectedLanguageIndex());
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}

		[Fact]
		public void SocialPopupLogsInToInviteThenSharesAndFollows() {
			Menu();
			// Invite asks for a login first, and the login image is gone after it. The app request
			// is then logged.
			Session.Do("call mainMenuController.onSocial", "wait 1", "call socialController.onInvite");
			Assert.False(Player.Find<socialController>(null).loginimage.gameObject.activeSelf);
			Assert.Contains("[Facebook] AppRequest Come and play with me!", Engine.Log);
			// The share and follow calls are checked only through the lines they write to
			// Engine.Log.
			Session.Do("call socialController.onFB_Share", "call socialController.onTW_Share", "wait 0.5");
			Session.Do("call socialController.onFB_Follow", "call socialController.onTW_Follow");
			Assert.Contains("[Facebook] ShareLink https://example.com/app Color Buddies", Engine.Log);
			Assert.Contains("[OpenURL] https://twitter.com/intent/tweet?text=Collor%20Budies%20is%20Great&url=https%3A%2F%2Fexample.com%2Fapp%2Finvite", Engine.Log);
			Assert.Contains("[OpenURL] fb://page/0", Engine.Log);
			Assert.Contains("[OpenURL] https://example.com/twitter", Engine.Log);
		}

		[Fact]
		public void FriendsBarShowsThePlayersOwnScoreOnTheLevel() {
			Session.Start();
			GameManager.Instance.CurrentLevelIndex = 0;
			// The best score is recorded before boot, so the friends bar built after login shows
			// it.
			ScoreManager.Instance.CheckScore(4321, 0, new LevelMetrics());
			Session.Do("wait 8", "call mainMenuController.onPlay", "wait 2", "call mapSceneController.onFBLogin", "call mapPrefabProxy.onSelect 0", "wait 1");
			friendPanelController first = Player.Find<friendPanelController>("friend0");
			// The first panel shows the player's own score with the "you" marker, and the next
			// panel offers an invite.
			Assert.Equal("4321", first.lbl_score.text);
			Assert.True(first.you.gameObject.activeSelf);
			Assert.Equal("INVITE", Player.Find<friendPanelController>("friend1").lbl_score.text);
		}

		[Fact]
		public void SessionAndLevelRecordsReachTheServerOnce() {
			GameController gc = Play.Level(1);
			// Level entry records exactly one session transaction.
			Assert.Single(RestServer.Transactions, t => t.Key == "TT_SESSION");
			// Every floor is cleared except a chain found on the dealt board, so the drag
			// completes the level and sends one level record.
			foreach (crashHex h in gc.map.Hexes.Values) h.Depth = 0;
			crashHex[] chain = Chain(gc);
			foreach (crashHex h in chain) h.Depth = 1;
			Play.Drag(chain);
			Session.Do("wait 12");
			Assert.Single(RestServer.Transactions, t => t.Key == "TT_LEVEL" && t.Value.Contains("\"level\":1,"));
			Session.Restart();
			Session.Do("wait 8");
			// After the restart, the only record listed is the new session's, so the level record
			// is not sent again.
			Assert.Equal("TT_SESSION", Assert.Single(RestServer.Transactions).Key);
		}

		[Fact]
		public void AskStateWithTheSentIdRestoresThatBoard() {
			GameController gc = Play.Level(1);
			crashHex[] chain = Chain(gc);
			foreach (crashHex h in chain) h.Depth = 1;
			// A tile away from the move whose enabled flag, king, walls and spinner differ from the level file's.
			crashHex other = null;
			// The last cell found more than 3 away from the move's middle, so the move cannot
			// touch it.
			foreach (crashHex h in gc.map.Hexes.Values) if (h.distance(chain[1]) > 3) other = h;
			other.Required = 5;
			other.Walls = 1;
			other.InSpinner = true;
			other.Enabled = false;
			// The board is captured after the edits, so the restored state must include them.
			string board = gc.map.GetState().ToString();
			Session.Do("call GameController.onSendState", "wait 0.5");
			// The id the server returned for the sent state is the one typed into the state field
			// below.
			string id = LastId();
			Play.Drag(chain);
			Session.Do("wait 3");
			// The move changes the board, so the restore below has something to undo.
			Assert.NotEqual(board, gc.map.GetState().ToString());
			// Asking with that id puts back the exact board text captured before the send.
			Session.Do("type tf_state " + id, "call GameController.onAskState", "wait 0.5");
			Assert.Equal(board, gc.map.GetState().ToString());
		}

		[Fact]
		public void AskHistoryReplaysTheRecordedChainTntAndDragonPowerOnTheSameBoard() {
			GameController gc = Play.Level(1);
			// One tnt and one dragon X are provided, so the history records a chain, a tnt use and
			// a dragon power.
			gc.levelMetrics.PowerupsCollected[0] = 1;
			DragonPowersManager.Instance.AddPower(1, 1);
			string start = gc.map.GetState().ToString();
			List<string> boards = new List<string>();
			Play.Drag(Chain(gc));
			Session.Do("wait 3");
			boards.Add(gc.map.GetState().ToString());
			Session.Do("call GameController.onBroom");
			Play.Tap(Play.Cell(gc, "-3_1"));
			Session.Do("wait 3");
			boards.Add(gc.map.GetState().ToString());
			// The tnt fired on the finger's down and the board animated until after its up, so the next tap
			// only ends that press.
			Play.Tap(Play.Cell(gc, "1_-1"));
			Session.Do("call GameController.onDragonX");
			Play.Tap(Play.Cell(gc, "1_-1"));
			Session.Do("wait 3");
			boards.Add(gc.map.GetState().ToString());
			Session.Do("call GameController.onSendHistory", "wait 0.5");
			// Loading the history by id resets the board to the level's start. Each later ask with
			// the field left empty steps through one recorded action.
			Session.Do("type tf_history " + LastId(), "call GameController.onAskHistory", "wait 0.5");
			Assert.Equal(start, gc.map.GetState().ToString());
			foreach (string board in boards) {
				Session.Do("type tf_history", "call GameController.onAskHistory", "wait 3");
				Assert.Equal(board, gc.map.GetState().ToString());
			}
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}

		[Fact]
		public void ANetworkErrorAtLaunchReachesTheListenersAndTheRecordWaits() {
			Session.Start();
			// The server is offline from boot, so the leaderboard error reaches its listener and
			// is logged.
			RestServer.Offline = true;
			Session.Do("wait 8");
			Assert.Contains("Leaderboard not loaded: Network Error", Engine.Log);
			Session.Restart();
			Session.Do("wait 8");
			// After the restart, both the waiting session record from the offline launch and the
			// new one are listed.
			Assert.Equal(2, RestServer.Transactions.FindAll(t => t.Key == "TT_SESSION").Count);
		}
	}
}
