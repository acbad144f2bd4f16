// The map scene and its prefabs: the map segments maps/map_N with their level buttons, chests and world locks.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace StandInPlayer {
	public static partial class Scenes {
		static GameObject mapItemPrefab, cloudsPrefab, achievementItemPrefab;
		/// <summary>
		/// Set by MakeMapPrefabs and read again by Map, so Map needs MakeMapPrefabs to have run
		/// first.
		/// </summary>
		static int levels;

		// The map offers the levels whose files ship in Resources/levels, six to a segment.
		static void MakeMapPrefabs() {
			// Every file in the top level of Resources/levels counts as one level, whatever its
			// kind; subfolders are not searched.
			levels = Directory.GetFiles(Path.Combine(Engine.ResourcesRoot, "levels")).Length;
			mapItemPrefab = Ui("mapItem", null, 1080, 2048);
			Add<mapItemController>(mapItemPrefab);
			cloudsPrefab = Ui("clouds", null, 1080, 1920);
			Add<Animation>(cloudsPrefab);
			// This is the segment count rounded up: 14 levels give (14 + 5) / 6 = 3 segments, and
			// 0 levels give none.
			for (int s = 1; s <= (levels + 5) / 6; s++) {
				GameObject seg = Ui("map_" + s, null, 1080, 2048);
				Add<mapPrefabProxy>(seg);
				// Levels are counted from 0 here. With 14 levels, segment 3 covers indices 12 and
				// 13 and stops at levels.
				for (int level = (s - 1) * 6; level < s * 6 && level < levels; level++) {
					GameObject b = Ui("level" + (level + 1), seg, 200, 200, Px(level), Py(level));
					mapButtonController mb = Add<mapButtonController>(b);
					mb.levelIndex = level + 1;
					mb.btn_main = Btn("btn_main", b);
				}
				// A world's lock goes into the segment holding its lastLevel index, placed 250
				// above that level's button. For example, lastLevel 8 lands in segment 2 at (-250,
				// 50).
				for (int w = 0; w < WorldsManager.Instance.Worlds.Length; w++) {
					int last = WorldsManager.Instance.Worlds[w].lastLevel;
					if (last / 6 != s - 1) continue;
					// isUnlockedImage marks the picture locksToggler shows once the world is complete.
					for (int k = 0; k < 2; k++) {
						// Each world gets two pictures at the same spot, lock0 and unlocked0 for
						// world 0, told apart only by isUnlockedImage.
						locksToggler lock_ = UiWith<locksToggler>(k == 0 ? "lock" + w : "unlocked" + w, seg, 300, 300, Px(last), Py(last) + 250);
						lock_.worldIndex = w;
						lock_.isUnlockedImage = k == 1;
					}
				}
				foreach (int stars in ChestsManager.Instance.ChestStarPoints) {
					// A chest sits by level index stars / 3 - 1. For 15 stars that is index 4 in
					// segment 1, giving (120, 50). For fewer than 3 stars the index is -1, which
					// still lands in segment 1 at (620, -1450).
					int at = stars / 3 - 1;
					if (at / 6 != s - 1) continue;
					chestController chest = UiWith<chestController>("chest" + stars, seg, 300, 300, Px(at) + 370, Py(at) - 300);
					chest.requiredstars = stars;
					chest.img_chest = UiWith<Image>("img_chest", chest.gameObject);
					Animated(chest.img_chest.gameObject, idleAnim);
				}
				// Segments are registered as maps/map_1, maps/map_2 and so on, numbered from 1.
				Engine.RegisterPrefab("maps/map_" + s, seg);
			}
			// Each world's prefab path also names its sprite, with slashes turned into underscores
			// before sprites/ is put in front.
			foreach (world w in WorldsManager.Instance.Worlds) Engine.RegisterPrefab(w.prefab, SpriteGo(w.prefab.Replace('/', '_')).gameObject);

			achievementItemPrefab = Ui("achievementItem", null, 1000, 450);
			achievementItemController item = Add<achievementItemController>(achievementItemPrefab);
			item.rewardsprites = new Sprite[7];
			item.bgsprites = new Sprite[2];
		}

		/// <summary>
		/// Even indices sit left at -250 and odd ones right at 250, so the buttons zigzag.
		/// </summary>
		static float Px(int level) { return level % 2 == 0 ? -250 : 250; }
		/// <summary>
		/// Buttons climb 300 per level inside a segment, from -850 at index 0 to 650 at index 5.
		/// Index 6 starts again at -850 in the next segment.
		/// </summary>
		static float Py(int level) { return -850 + 300 * (level % 6); }

		static void Map() {
			GameObject popups = PopupCanvas();
			Canvas canvas = popups.GetComponent<Canvas>();
			GameObject root = Ui("map", null, 1080, 1920);
			mapSceneController msc = Add<mapSceneController>(root);
			msc.popupCanvas = canvas;
			msc.pregamePopup = pregamePrefab;
			msc.ratingPopup = ratingPrefab;
			msc.dragonsShopPopup = dragonShopPrefab;
			msc.specialAdsOfferPopup = specialOfferPrefab;
			msc.tokensAdsPopup = tokensPrefab;
			msc.dailyBonuspopup = dailyBonusPrefab;
			msc.CloudsPrefab = cloudsPrefab;

			// The chest burst's informer starts before the map list, which listens to it in its Start.
			ParticleSystem explosion1 = Add<ParticleSystem>(Go("explosion1", root));
			explosion1.playOnAwake = false;
			Add<ParticleSystemFinishedInformer>(explosion1.gameObject);

			GameObject listGo = Ui("mapList", root, 1080, 1920);
			mapListController list = Add<mapListController>(listGo);
			msc.mapList = listGo;
			list.mapItemPrefab = mapItemPrefab;
			// These repeat MakeMapPrefabs' level count and rounded-up segment count, so the list
			// and the registered segments agree.
			list.nLevels = levels;
			list.nSegments = (levels + 5) / 6;
			list.popupCanvas = canvas;
			GameObject scroll = Ui("scroll", listGo, 1080, 1920);
			Add<widthScaler>(scroll);
			list.ContentPanel = Ui("content", scroll, 1080, 1920);
			list.dragon = UiWith<Image>("dragon", list.ContentPanel, 200, 200).gameObject;
			list.explosions = UiWith<RawImage>("explosions", list.ContentPanel);
			list.louketoExplosionImage = UiWith<RawImage>("unlockExplosion", list.ContentPanel);
			list.explosion1 = explosion1;
			(list.explosion2 = Add<ParticleSystem>(Go("explosion2", listGo))).playOnAwake = false;
			(list.louketoExplosion = Add<ParticleSystem>(Go("unlockParticles", listGo))).playOnAwake = false;

			mapWidgetsAdjuster widgets = UiWith<mapWidgetsAdjuster>("widgets", root, 1080, 200, 0, 850);
			// CoinsWidget leaves navigationCanvas empty, and it is filled here with the map's
			// popup canvas.
			coinsWidgetController coins = CoinsWidget(widgets.gameObject, 300, 0);
			coins.navigationCanvas = canvas;
			widgets.coins = coins.gameObject;
			livesWidget hearts = UiWith<livesWidget>("hearts", widgets.gameObject, 500, 100, -250, 0);
			// Five empty heart slots.
			hearts.hearts = new Image[5];
			hearts.popupCanvas = canvas;
			hearts.livesPopup = livesPopupPrefab;
			widgets.hearts = hearts.gameObject;

			msc.btn_fb = Btn("btn_fb", root, "f", 400, -850).gameObject;
			msc.lbl_fbcoins = UiWith<Text>("lbl_fbcoins", msc.btn_fb);
			msc.black = UiWith<Image>("black", root, 1080, 1920).gameObject;
			// The black overlay and the prize start inactive; the prize's animator is also
			// disabled.
			msc.black.SetActive(false);
			msc.prize = Ui("prize", root, 600, 600);
			Animated(msc.prize, idleAnim).enabled = false;
			msc.won_sprite = UiWith<Image>("won_sprite", msc.prize).gameObject;
			msc.prize.SetActive(false);
		}
	}
}
