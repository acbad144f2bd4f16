// The game scene and its prefabs: the board cell, the pieces with their animations, the effects and the HUD.
// Its canvases are scaled so that one UI pixel is 1/80 of a world unit, the board's scale.
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace StandInPlayer {
	public static partial class Scenes {
		static GameObject hexPrefab, buddyPrefab, colorizerPrefab, broomPrefab, timerPrefab, dynaPrefab, juelPrefab, junkPrefab, rockPrefab;
		static GameObject kingPrefab, effectPrefab, removePrefab, dynamiteRemovePrefab, tokenPrefab, levelCompleteAnimPrefab, noMovesPrefab;
		static GameObject particlesPrefab, cloudsOutPrefab;
		/// <summary>
		/// One UI pixel per 1/80 world unit turns a 1080 by 1920 canvas into a 13.5 by 24 unit
		/// area, matching the board's scale.
		/// </summary>
		const float UiScale = 1f / 80f;

		/// <summary>
		/// Each prefab here is a parentless root object. Game later copies these fields into
		/// GameController, so they must be filled before Game runs; otherwise it would store nulls.
		/// </summary>
		static void MakeGamePrefabs() {
			hexPrefab = Go("hex");
			// The cell's controller is handed its child nodes directly: tile sprite, selection,
			// piece container, score text and join line.
			hexPrefabController cell = Add<hexPrefabController>(hexPrefab);
			cell.hexNode = SpriteGo("tile", hexPrefab).gameObject;
			cell.hexSelNode = Go("selection", hexPrefab);
			cell.colorContainerNode = Go("piece", hexPrefab);
			cell.scoreNode = Go("score", hexPrefab);
			Add<TextMesh>(cell.scoreNode);
			// The TextMesh alone draws nothing; the MeshRenderer beside it is what makes the score
			// text render.
			Add<MeshRenderer>(cell.scoreNode);
			cell.joinNode = Go("join", hexPrefab);
			Add<LineRenderer>(cell.joinNode);
			// The join dot starts at zero scale, so it renders at no size until something scales
			// it up.
			SpriteGo("joinDot", cell.joinNode).transform.localScale = Vector3.zero;

			// Every coloured piece comes from PieceGo. Colorizer and broom add their own
			// controller, and their animators carry the extra power states built in Piece.
			buddyPrefab = PieceGo("buddy", buddyAnim);
			colorizerPrefab = PieceGo("colorizer", colorizerAnim);
			Add<colorizerController>(colorizerPrefab);
			broomPrefab = PieceGo("broom", broomAnim);
			Add<broomController>(broomPrefab);
			// Each assignment inside the Add call stores the sprite object in its field and also
			// puts the controller on that same object.
			Add<timerController>(timerPrefab = SpriteGo("timer").gameObject);
			Add<DynaPrefabController>(dynaPrefab = SpriteGo("dynamite").gameObject);
			Add<diamondController>(juelPrefab = SpriteGo("diamond").gameObject);
			Add<junkController>(junkPrefab = SpriteGo("junk").gameObject);
			Add<rockController>(rockPrefab = SpriteGo("rock").gameObject);
			Add<kingController>(kingPrefab = SpriteGo("king").gameObject);

			// effectAnim's clip raises onFinished at 0.5 s and removeAnim's raises
			// onAnimationFinished. Each effect therefore keeps the animator and end-of-clip
			// component paired as built here.
			effectPrefab = SpriteGo("effect").gameObject;
			Animated(effectPrefab, effectAnim);
			Add<DestroyOnAnimationEnd>(effectPrefab);
			removePrefab = SpriteGo("removal").gameObject;
			Animated(removePrefab, removeAnim);
			Add<RemoveOnAnimationComplete>(removePrefab);
			dynamiteRemovePrefab = SpriteGo("dynamiteBlast").gameObject;
			// The dynamite blast reuses effectAnim and DestroyOnAnimationEnd, and adds its own
			// DynaExplosionController beside them.
			Animated(dynamiteRemovePrefab, effectAnim);
			Add<DestroyOnAnimationEnd>(dynamiteRemovePrefab);
			Add<DynaExplosionController>(dynamiteRemovePrefab);
			tokenPrefab = SpriteGo("token").gameObject;
			// Built with Ui rather than SpriteGo, so it has a 100 by 100 RectTransform and no
			// sprite.
			cloudsOutPrefab = Ui("cloudsOut", null, 100, 100);
			Animated(cloudsOutPrefab, removeAnim);
			Add<RemoveOnAnimationComplete>(cloudsOutPrefab);

			levelCompleteAnimPrefab = Go("levelCompleteAnimation");
			levelCompleteAnimationController lc = Add<levelCompleteAnimationController>(levelCompleteAnimPrefab);
			// The two sprite children go to the controller's awsome and resqued fields. The root's
			// animator raises onFinish after its 2 s clip.
			lc.awsome = SpriteGo("awesome", levelCompleteAnimPrefab).gameObject;
			lc.resqued = SpriteGo("rescued", levelCompleteAnimPrefab).gameObject;
			Animated(levelCompleteAnimPrefab, levelCompleteAnim);
			// The no-moves banner's 1.5 s clip raises onNoMovesAnimationFinished, which goes to
			// the noMovesAnimationController added beside it.
			noMovesPrefab = SpriteGo("noMoves").gameObject;
			Animated(noMovesPrefab, noMovesAnim);
			Add<noMovesAnimationController>(noMovesPrefab);

			// Particle effects play a short while and go.
			particlesPrefab = Go("particles");
			// Only this particle prefab gets ParticleSystemAutoDestroy; the registered tile and
			// start particles below do not.
			Add<ParticleSystem>(particlesPrefab);
			Add<ParticleSystemAutoDestroy>(particlesPrefab);
			foreach (string p in new string[] { "Ink", "Grass", "Lava", "Crystals" }) {
				GameObject ps = Go("Particles-" + p);
				Add<ParticleSystem>(ps);
				// The tile particles are kept in no field, only registered by path; for example,
				// the Lava one is found as tiles/Particles-Lava.
				Engine.RegisterPrefab("tiles/Particles-" + p, ps);
			}
			GameObject stars = Go("startParticles");
			Add<ParticleSystem>(stars);
			// Unlike the others, the start particles also carry a MeshRenderer, and they are
			// registered under the bare path startParticles.
			Add<MeshRenderer>(stars);
			Engine.RegisterPrefab("startParticles", stars);
		}

		// A coloured piece: its sprite, its Animator and buddyController.
		static GameObject PieceGo(string name, AnimatorController anim) {
			// The sprite is loaded from sprites/ plus the same name, so the name chooses both the
			// object name and its art.
			GameObject go = SpriteGo(name).gameObject;
			Animated(go, anim);
			Add<buddyController>(go);
			return go;
		}

		static void Game() {
			GameObject root = Go("game");
			// The game's AudioSource is kept from playing when the scene object is created.
			Add<AudioSource>(root).playOnAwake = false;
			GameController gc = Add<GameController>(root);
			gc.hexesRoot = Go("board", root);
			gc.hexPrefab = hexPrefab;
			gc.buddyPrefab = buddyPrefab;
			gc.colorizerPrefab = colorizerPrefab;
			gc.broomPrefab = broomPrefab;
			gc.timerPrefab = timerPrefab;
			gc.dynaPrefab = dynaPrefab;
			gc.juelPrefab = juelPrefab;
			gc.junkPrefab = junkPrefab;
			gc.rockPrefab = rockPrefab;
			gc.kingPrefab = kingPrefab;
			// These eight fields all share one prefab, so every applied, acquire and removal
			// effect looks and plays the same.
			gc.broomAppliedPrefab = gc.aquireBroomPrefab = gc.aquireColorizerPrefab = gc.colorizerAppliedPrefab = effectPrefab;
			gc.junkRemovePrefab = gc.rockRemovePrefab = gc.timerRemovePrefab = gc.diamondRemovePrefab = effectPrefab;
			// diamondGlowOnlyPrefab, powerupsEntryPrefab, netRemovePrefab and zong all get the
			// removal effect with its removeAnim clip.
			gc.diamondGlowOnlyPrefab = gc.powerupsEntryPrefab = gc.netRemovePrefab = gc.zong = removePrefab;
			gc.dynamiteRemovePrefab = dynamiteRemovePrefab;
			gc.simpleTntPrefab = gc.simpleColorizerPrefab = gc.xarti = tokenPrefab;
			// These sprites are made here with no parent, so they sit at the scene root, not under
			// the game object.
			gc.shapeSelectedPrefab = SpriteGo("selected").gameObject;
			gc.frozenPrefab = SpriteGo("ice").gameObject;
			gc.wallUnderPrefab = SpriteGo("wallUnder").gameObject;
			gc.wallOverPrefab = SpriteGo("wallOver").gameObject;
			gc.spinnerPrefab = SpriteGo("spinner").gameObject;
			// All three dragon effects share the one particle prefab, which destroys itself after
			// playing.
			gc.DragonLineParticles = gc.DragonXParticles = gc.DragonBombParticles = particlesPrefab;
			gc.levelCompleteAnimator = levelCompleteAnimPrefab;
			gc.nomovesAnimator = noMovesPrefab;
			gc.CloudsOutPrefab = cloudsOutPrefab;
			// These popup prefabs come from MakePopups, which must already have run or these
			// fields stay null.
			gc.levelCompletePrefab = levelCompletePrefab;
			gc.gameOverPrefab = levelFailedPrefab;
			gc.pausePrefab = pausePrefab;
			gc.DragonPowerupPopup = dragonPowerupsPrefab;
			gc.SimplePowerPopup = simplePopupPrefab;
			gc.tutorialPop = tutorialPrefab;
			gc.pregamePop = pregamePrefab;
			gc.coinsShopPrefab = coinsShopPrefab;

			GameObject background = Go("background", root);
			// themeUpdater is pointed at its own object; worldResizer measures the backgroundSize
			// sprite child.
			Add<themeUpdater>(background).root = background;
			Add<worldResizer>(background).sizeObject = SpriteGo("backgroundSize", background).gameObject;

			GameObject hud = Ui("hud", root, 1080, 1920);
			hud.transform.localScale = new Vector3(UiScale, UiScale, 1);
			gc.mainCanvas = Add<Canvas>(hud);
			gc.tx_stars = Ui("tx_stars", hud);
			gc.moves_widget = Ui("moves_widget", hud, 200, 150, -400, 870);
			gc.lbl_movements = UiWith<Text>("lbl_movements", gc.moves_widget);
			// Both fields reference the same moves widget object.
			gc.movesleftcomponent = gc.moves_widget;
			gc.connectionsWidget = UiWith<connectionsWidgetController>("connectionsWidget", hud, 600, 80, 100, 870).gameObject;
			// Seven power buttons run across the bottom at x = -450 to 450 in steps of 150, all at
			// y = -880.
			gc.btn_brooms = PowerButton("btn_brooms", hud, -450);
			gc.btn_buckets = PowerButton("btn_buckets", hud, -300);
			gc.btn_dragon1 = PowerButton("btn_dragon1", hud, -150);
			gc.btn_dragon2 = PowerButton("btn_dragon2", hud, 0);
			gc.btn_dragon3 = PowerButton("btn_dragon3", hud, 150);
			gc.btn_dragon4 = PowerButton("btn_dragon4", hud, 300);
			gc.btn_dragon5 = PowerButton("btn_dragon5", hud, 450);
			// The colorizer and x5 holders start at zero scale and sit at the same spot, so
			// neither shows until it is scaled up.
			gc.colorizers_holder = UiWith<Image>("colorizers_holder", hud, 840, 150, 0, -780);
			gc.colorizers_holder.transform.localScale = Vector3.zero;
			// Button i sits at x = -300 + 150 * i, giving -300, -150, 0, 150, 300, and is named
			// btn_col1 to btn_col5.
			Button[] colours = Many(5, i => Btn("btn_col" + (i + 1), gc.colorizers_holder.gameObject, null, -300 + 150 * i, 0));
			gc.btn_col1 = colours[0]; gc.btn_col2 = colours[1]; gc.btn_col3 = colours[2]; gc.btn_col4 = colours[3]; gc.btn_col5 = colours[4];
			gc.x5_holder = UiWith<Image>("x5_holder", hud, 400, 150, 0, -780);
			gc.x5_holder.transform.localScale = Vector3.zero;
			gc.btn_send_state = Btn("btn_send_state", hud, "SEND STATE", -400, 700);
			gc.btn_send_history = Btn("btn_send_history", hud, "SEND HISTORY", 400, 700);
			gc.tf_state = UiWith<InputField>("tf_state", hud, 200, 60, -400, 620);
			gc.tf_history = UiWith<InputField>("tf_history", hud, 200, 60, 400, 620);

			// The popup canvas gets the same scale as the HUD, so popups line up with the board.
			GameObject popups = PopupCanvas();
			popups.transform.localScale = new Vector3(UiScale, UiScale, 1);
			gc.popupCanvas = popups.GetComponent<Canvas>();
			// The clouds canvas is a separate parentless root with its own Canvas, not part of the
			// HUD.
			GameObject clouds = Ui("clouds", null, 1080, 1920);
			clouds.transform.localScale = new Vector3(UiScale, UiScale, 1);
			gc.CloudsCanvas = Add<Canvas>(clouds);
		}

		static Button PowerButton(string name, GameObject hud, float x) {
			Button b = Btn(name, hud, null, x, -880);
			// Btn's object holds an Image and a Button but no Text, so GetComponentInChildren
			// finds the child label, which becomes the count label.
			Add<powerupsButton>(b.gameObject).lbl_count = b.GetComponentInChildren<Text>();
			return b;
		}
	}
}
