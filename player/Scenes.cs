// The scenes of the game, built the way Unity loads them (the scene files are engine assets, not written).
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace StandInPlayer {
	public static partial class Scenes {
		/// <summary>
		/// The Make calls all run inside the Engine.Assets() scope, which is disposed before the
		/// first scene is registered. Each scene name is then bound to the method that builds its
		/// objects, and Player.FirstScene is bound to Splash.
		/// </summary>
		public static void Register() {
			using (Engine.Assets()) {
				MakeAnimations();
				MakePopups();
				MakeGamePrefabs();
				MakeMapPrefabs();
			}
			Engine.RegisterScene(Player.FirstScene, Splash);
			Engine.RegisterScene("mainMenuScene", MainMenu);
			Engine.RegisterScene("mapScene", Map);
			Engine.RegisterScene("gameScene", Game);
			Engine.RegisterScene("achievementsScene", Achievements);
			// No script of these scenes is in src: they stay empty.
			Engine.RegisterScene("leaderboardScene", delegate {});
			Engine.RegisterScene("wheelOfFortune", delegate {});
		}

		// The first scene: the persistent services, then the splash that goes on to the main menu.
		static void Splash() {
			GameObject services = Go("services");
			// With playOnAwake off, the source stays silent until a script plays it.
			Add<AudioSource>(services).playOnAwake = false;
			Add<RestInterface>(services);
			Add<SoundEffectsManager>(services);
			Add<OffersTimer>(services);
			Add<LocalizationManager>(Go("localization", services));
			Add<MusicManager>(Go("music", services));
			Add<AdsLoader>(Go("ads", services));
			Add<AppsFlyerTrackerCallbacks>(Go("AppsFlyerTrackerCallbacks"));
			Add<SplashController>(Go("splash"));
			// SpriteGo returns a component, so the ball's GameObject is taken from it.
			GameObject ball = SpriteGo("ball").gameObject;
			Add<CameraAnchor>(ball);
			Animated(ball, ballAnim);
		}

		/// <summary>
		/// The popup canvas is built first, because the menu controller and the coins widget are
		/// given its Canvas.
		/// </summary>
		static void MainMenu() {
			GameObject popups = PopupCanvas();
			MenuPopupsController menuPopups = Add<MenuPopupsController>(popups);
			menuPopups.sonyPopup = sonyPrefab;
			menuPopups.coinsOfferPopup = coinOfferPrefab;
			menuPopups.specialOffersPopup = specialOfferPrefab;
			menuPopups.dailyBonuspopup = dailyBonusPrefab;

			GameObject menu = Ui("menu", null, 1080, 1920);
			mainMenuController c = Add<mainMenuController>(menu);
			// The menu opens its popups on the popup canvas, not on its own 1080 by 1920 UI.
			c.popupCanvas = popups.GetComponent<Canvas>();
			c.settingsPopup = settingsPrefab;
			c.socialPopup = socialPrefab;
			UiWith<Text>("lbl_logincoins", menu, 800, 100, 0, -600).gameObject.AddComponent<menuCoinsLabel>();
			GameObject play = Go("play", menu, 0, -200);
			playAnimator p = Add<playAnimator>(play);
			p.lbl_play = Add<TextMesh>(Go("lbl_play", play));
			// A TextMesh is drawn by the MeshRenderer on its object, so the label needs both.
			Add<MeshRenderer>(p.lbl_play.gameObject);
			CoinsWidget(menu).navigationCanvas = c.popupCanvas;
			// Builds two characters, character0 and character1, which share menuCharacterAnim.
			for (int i = 0; i < 2; i++) Animated(SpriteGo("character" + i, menu).gameObject, menuCharacterAnim);
		}

		static void Achievements() {
			GameObject screen = Ui("achievements", null, 1080, 1920);
			achievementsScrollController c = Add<achievementsScrollController>(screen);
			c.achievementItemPrefab = achievementItemPrefab;
			// The content panel sits inside a scroll object of the same 1080 by 1600 size.
			c.ContentPanel = Ui("content", Ui("scroll", screen, 1080, 1600), 1080, 1600);
			// The particle object is stored on the controller inside the same call, and
			// playOnAwake is off so it waits to be played.
			Add<ParticleSystem>(c.achievmentsParticle = Go("particles", screen)).playOnAwake = false;
		}
	}
}
