// Building blocks for the scene and prefab builders; references a builder leaves empty get blank placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace StandInPlayer {
	public static partial class Scenes {
		// A plain object, placed at a local position under a parent.
		static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		// A UI object (RectTransform) of the given size.
		static GameObject Ui(string name, GameObject parent = null, float w = 100, float h = 100, float x = 0, float y = 0) {
			GameObject go = Go(name, parent, x, y);
			go.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
			return go;
		}

		static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		static T UiWith<T>(string name, GameObject parent, float w = 100, float h = 100, float x = 0, float y = 0) where T : Component {
			return Add<T>(Ui(name, parent, w, h, x, y));
		}

		// A button with an image and a label.
		static Button Btn(string name, GameObject parent, string label = null, float x = 0, float y = 0) {
			GameObject go = Ui(name, parent, 200, 100, x, y);
			Add<Image>(go);
			Button b = Add<Button>(go);
			UiWith<Text>("label", go).text = label ?? "";
			return b;
		}

		static T[] Many<T>(int n, Func<int, T> make) {
			T[] a = new T[n];
			for (int i = 0; i < n; i++) a[i] = make(i);
			return a;
		}

		static Sprite Art(string name) { return Resources.Load<Sprite>(name); }

		// An object whose Animator runs the given controller.
		static Animator Animated(GameObject go, RuntimeAnimatorController controller) {
			Animator a = Add<Animator>(go);
			a.runtimeAnimatorController = controller;
			return a;
		}

		static SpriteRenderer SpriteGo(string name, GameObject parent = null) {
			SpriteRenderer r = Add<SpriteRenderer>(Go(name, parent));
			r.sprite = Art("sprites/" + name);
			return r;
		}

		// A full-screen canvas holding a popup stack.
		static GameObject PopupCanvas(string name = "popups") {
			GameObject c = Ui(name, null, 1080, 1920);
			Add<Canvas>(c);
			Add<NavigationController>(c);
			return c;
		}

		// The root of a popup prefab: full screen, a dimmed background image and the NavigationItem.
		static GameObject PopupRoot<T>(string name, out T controller) where T : Component {
			GameObject root = Ui(name, null, 1080, 1920);
			Add<Image>(root).color = new Color(0, 0, 0, 0.6f);
			Add<NavigationItem>(root);
			controller = Add<T>(root);
			return root;
		}

		// A bird that talks (the popup frames' mascot).
		static GameObject Bird(GameObject parent) {
			GameObject b = Go("bird", parent);
			Add<SpriteRenderer>(b).sprite = Art("sprites/bird");
			Animated(b, birdAnim);
			return b;
		}

		// The rope frame that slides a popup in and out.
		static ropesController Ropes(GameObject popup, float h = 1400) {
			ropesController r = UiWith<ropesController>("ropes", popup, 1000, h);
			r.bird = Bird(r.gameObject);
			return r;
		}

		// The dragon frame that slides a popup in and out.
		static dragonPopController DragonFrame(GameObject popup) {
			dragonPopController d = UiWith<dragonPopController>("dragon", popup, 1000, 1400, 0, 1200);
			d.bird = Bird(d.gameObject);
			return d;
		}

		static friendsBarController FriendsBar(GameObject popup) {
			friendsBarController f = UiWith<friendsBarController>("friendsBar", popup, 1080, 300);
			f.panels = Many(4, i => UiWith<friendPanelController>("friend" + i, f.gameObject, 250, 300, -390 + 260 * i, 0).gameObject);
			return f;
		}

		static coinsWidgetController CoinsWidget(GameObject parent, float x = 300, float y = 850) {
			coinsWidgetController c = UiWith<coinsWidgetController>("coinsWidget", parent, 300, 100, x, y);
			c.CoinPacksPrefab = coinsShopPrefab;
			Engine.LeaveEmpty(c, "navigationCanvas");
			return c;
		}

		// Two sliders for music and effects; moving the music one calls the popup's handler, as its OnValueChanged does.
		static void VolumeSliders(Component popup, out Slider music, out Slider effects) {
			music = UiWith<Slider>("sld_music", popup.gameObject, 600, 60, 0, 200);
			music.onValueChanged.AddPersistentListener(popup, "onMusicVolumeChanged");
			effects = UiWith<Slider>("sld_effects", popup.gameObject, 600, 60, 0, 0);
		}
	}
}
