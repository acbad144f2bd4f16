// The popup prefabs shared by the scenes: each a full-screen root with its NavigationItem, its controller and
// the frame (ropes or dragon), friends bar and coins widget its controller looks up.
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace StandInPlayer {
	public static partial class Scenes {
		static GameObject coinsShopPrefab, livesPopupPrefab, simplePopupPrefab, tutorialPrefab, dragonPowerupsPrefab, dragonShopPrefab;
		static GameObject pregamePrefab, pausePrefab, warningPrefab, levelCompletePrefab, levelFailedPrefab, settingsPrefab, socialPrefab;
		static GameObject ratingPrefab, specialOfferPrefab, dailyBonusPrefab, sonyPrefab, coinOfferPrefab, tokensPrefab, bundlePrefab;

		/// <summary>
		/// Order matters here because fields are read as they are assigned. bundlePrefab comes
		/// before both shops' uses, dragonPowerupsPrefab before dragonShop, simplePopupPrefab
		/// before pregame, and warningPrefab before pause. Moving any of them later would store
		/// null.
		/// </summary>
		static void MakePopups() {
			bundlePrefab = Ui("bundleItem", null, 1000, 220);
			bundleItemController bundle = Add<bundleItemController>(bundlePrefab);
			// Three button sprites, three button backgrounds and six icons, all left empty.
			bundle.buttons = new Sprite[3];
			bundle.bgbuttons = new Sprite[3];
			bundle.icons = new Sprite[6];

			coinsShopController shop;
			coinsShopPrefab = PopupRoot("coinsShop", out shop);
			Ropes(coinsShopPrefab);
			shop.coinsItemPrefab = bundlePrefab;
			// coinsShopPrefab is already set by now, so this widget's CoinPacksPrefab points to
			// the shop it sits in.
			CoinsWidget(coinsShopPrefab);

			livesPopupController lives;
			livesPopupPrefab = PopupRoot("livesPopup", out lives);
			DragonFrame(livesPopupPrefab);
			CoinsWidget(livesPopupPrefab);

			simpleAnimatedPopupController simple;
			simplePopupPrefab = PopupRoot("simplePopup", out simple);
			DragonFrame(simplePopupPrefab);

			// The simple variable is reused, so from here on it holds the tokens controller. Only
			// the tokens popup gets popupname set; simplePopup keeps its default.
			tokensPrefab = PopupRoot("tokensPopup", out simple);
			DragonFrame(tokensPrefab);
			simple.popupname = "tokens";

			tutorialPopupController tutorial;
			tutorialPrefab = PopupRoot("tutorialPopup", out tutorial);
			DragonFrame(tutorialPrefab);

			dragonPowerupsPopupController powerups;
			dragonPowerupsPrefab = PopupRoot("dragonPowerupsPopup", out powerups);
			// The powerUpsBtton reference is deliberately left without a placeholder.
			Engine.LeaveEmpty(powerups, "powerUpsBtton");
			DragonFrame(dragonPowerupsPrefab);
			CoinsWidget(dragonPowerupsPrefab);

			dragonShopController dshop;
			dragonShopPrefab = PopupRoot("dragonShop", out dshop);
			// The dragon shop's rope frame is 2205 tall. Its coins widget and items are children
			// of the ropes, so they move with the frame.
			ropesController dropes = Ropes(dragonShopPrefab, 2205);
			CoinsWidget(dropes.gameObject);
			dshop.DragonPowerupPopup = dragonPowerupsPrefab;
			for (int i = 0; i < 5; i++) {
				// Five items stacked 300 apart: y = 600, 300, 0, -300, -600.
				DragonShopItemController item = UiWith<DragonShopItemController>("dragonItem" + i, dropes.gameObject, 900, 250, 0, 600 - 300 * i);
				item.index = i;
				item.iconsprites = new Sprite[5];
			}

			pregamePopupController pregame;
			pregamePrefab = PopupRoot("pregamePopup", out pregame);
			Ropes(pregamePrefab);
			FriendsBar(pregamePrefab);
			pregame.coinsWidget = CoinsWidget(pregamePrefab).gameObject;
			pregame.stars = new Image[3];
			pregame.lbl_bonuses = new Text[3];
			pregame.lbl_prices = new Text[3];
			// Three slot buttons at x = -300, 0, 300 on row -200, each able to show one of four
			// item sprites.
			pregame.selectedbuttons = Many(3, i => {
				GameObject slot = Btn("slot" + i, pregamePrefab, null, -300 + 300 * i, -200).gameObject;
				Add<localSelectionButton>(slot).items = new Sprite[4];
				return slot;
			});
			// Three boost buttons below the slots on row -450, numbered as items 1 to 3.
			pregame.itembuttons = Many(3, i => {
				GameObject item = Btn("boost" + (i + 1), pregamePrefab, null, -300 + 300 * i, -450).gameObject;
				Add<localOffersButton>(item).item = i + 1;
				return item;
			});
			pregame.simplePopup = simplePopupPrefab;

			loseLevelWarningController warning;
			warningPrefab = PopupRoot("warningPopup", out warning);
			Ropes(warningPrefab, 1000);

			PauseController pause;
			pausePrefab = PopupRoot("pausePopup", out pause);
			Ropes(pausePrefab);
			FriendsBar(pausePrefab);
			// The music slider is wired to pause's onMusicVolumeChanged; the effects slider gets
			// no listener.
			VolumeSliders(pause, out pause.sld_music, out pause.sld_effects);
			pause.warningPrefab = warningPrefab;

			levelCompleteController complete;
			levelCompletePrefab = PopupRoot("levelCompletePopup", out complete);
			Ropes(levelCompletePrefab);
			FriendsBar(levelCompletePrefab);
			complete.stars = new Image[3];
			complete.explosions = new RawImage[3];
			// Three AudioSources on the popup root, none of which plays when created.
			for (int i = 0; i < 3; i++) Add<AudioSource>(levelCompletePrefab).playOnAwake = false;

			levelFailedController failed;
			levelFailedPrefab = PopupRoot("levelFailedPopup", out failed);
			DragonFrame(levelFailedPrefab);
			CoinsWidget(levelFailedPrefab);
			failed.lbl_n = new Text[4];
			// Four tiles named tile1 to tile4 are all placed at the popup's centre; the four
			// labels stay empty.
			failed.tile_n = Many(4, i => Ui("tile" + (i + 1), levelFailedPrefab));

			settingsController settings;
			settingsPrefab = PopupRoot("settingsPopup", out settings);
			Ropes(settingsPrefab, 1200);
			VolumeSliders(settings, out settings.sld_music, out settings.sld_effects);
			settings.panel_lng = Ui("panel_lng", settingsPrefab, 600, 150, 0, -200);
			// The two language buttons sit at x = -150 and 150 inside the language panel.
			settings.btn_lng = Btn("btn_lng", settings.panel_lng, null, -150).gameObject;
			settings.btn_en = Btn("btn_en", settings.panel_lng, null, 150).gameObject;

			socialController social;
			socialPrefab = PopupRoot("socialPopup", out social);
			Ropes(socialPrefab, 1200);

			ratingPopupController rating;
			ratingPrefab = PopupRoot("ratingPopup", out rating);
			Ropes(ratingPrefab, 1000);

			SpecialAdOfferPopupController special;
			specialOfferPrefab = PopupRoot("specialOfferPopup", out special);
			DragonFrame(specialOfferPrefab);

			dailyBonusPopController daily;
			dailyBonusPrefab = PopupRoot("dailyBonusPopup", out daily);
			DragonFrame(dailyBonusPrefab);
			CoinsWidget(dailyBonusPrefab);
			// The tickets widget is stored in no field; it exists only as a child of the popup.
			UiWith<ticketsWIdgetController>("ticketsWidget", dailyBonusPrefab, 300, 100, -300, 850);
			// Ten days in two rows of five: x = -400 + 200 * (i % 5), y = 300 for days 1 to 5 and
			// 50 for days 6 to 10. For example, i = 7 gives day8 at (0, 50).
			daily.items = Many(10, i => UiWith<dailyBonusItemController>("day" + (i + 1), dailyBonusPrefab, 180, 200, -400 + 200 * (i % 5), 300 - 250 * (i / 5)).gameObject);

			sonypopcontroller sony;
			sonyPrefab = PopupRoot("sonyPopup", out sony);
			DragonFrame(sonyPrefab);

			coinOffersController offer;
			coinOfferPrefab = PopupRoot("coinOfferPopup", out offer);
			DragonFrame(coinOfferPrefab);
			// The copy is renamed bundleItem so it keeps the source name instead of Unity's
			// "(Clone)"-suffixed one.
			Object.Instantiate(bundlePrefab, coinOfferPrefab.transform).name = "bundleItem";

			// The content pages of the help, tutorial and dragon popups.
			foreach (string page in new string[] { "mission", "floors", "tnt", "colorizer", "firstDiamond", "tokens", "dragon0", "dragon1", "dragon2", "dragon3", "dragon4" }) {
				GameObject content = Ui("content_" + page, null, 800, 600);
				Add<Image>(content).sprite = Art("sprites/content_" + page);
				// Each page is found by path only; for example, tnt becomes popers/content_tnt
				// with the sprite sprites/content_tnt.
				Engine.RegisterPrefab("popers/content_" + page, content);
			}
		}
	}
}
