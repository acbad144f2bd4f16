using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace Game.Tests {
	// Level play helpers: open a level the way the pre-game popup does, and drag over cells like a finger.
	public static class Play {
		public static GameController Level(int index) {
			Session.Start();
			Session.Do("wait 8");
			GameManager.Instance.CurrentLevelIndex = index;
			SceneManager.LoadScene("gameScene");
			Session.Do("wait 1");
			return StandInPlayer.Player.Find<GameController>(null);
		}

		// A new player on the map screen.
		public static mapSceneController Map() {
			Session.Start();
			Session.Do("wait 8", "call mainMenuController.onPlay", "wait 2");
			return StandInPlayer.Player.Find<mapSceneController>(null);
		}

		// Where the map's mascot stands.
		public static Vector2 Mascot() { return StandInPlayer.Player.Find<mapListController>(null).dragon.GetComponent<RectTransform>().anchoredPosition; }

		public static crashHex Cell(GameController gc, string key) { return (crashHex)gc.map.Hexes[key]; }

		public static void Tap(crashHex h) {
			Vector3 p = h.ShapeNode.transform.position;
			Session.Do("tap " + p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture));
		}

		// A drag through the cells' centres, one frame each.
		public static void Drag(params crashHex[] cells) {
			string cmd = "drag";
			foreach (crashHex h in cells) {
				Vector3 p = h.ShapeNode.transform.position;
				cmd += " " + p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
			}
			Session.Do(cmd);
		}

		// Cells in a line, going from a key in a hex direction.
		public static crashHex[] Line(GameController gc, string key, int direction, int n) {
			List<crashHex> l = new List<crashHex>();
			Hex h = Cell(gc, key);
			for (int i = 0; i < n; i++) { l.Add(Cell(gc, h.Key())); h = h.neighbor(direction); }
			return l.ToArray();
		}

		// The move that ends the level: the last move of its allowance, or the one that clears the last floor.
		public static void LastMove(GameController gc, bool win) {
			crashHex[] chain = Line(gc, "0_-1", 5, 3);
			if (win) {
				foreach (crashHex h in gc.map.Hexes.Values) h.Depth = 0;
				foreach (crashHex h in chain) { h.Depth = 1; h.Frozen = false; h.Junk = false; }
			} else {
				gc.levelInfo.movements = gc.levelMetrics.CurrentMovements + 1;
			}
			Paint(crashHex.crashHexColor.crashHexColorBlue, chain);
			Drag(chain);
			for (int i = 0; i < 200 && StandInPlayer.Player.Find<NavigationItem>(null) == null; i++) Session.Do("wait 0.1");
			Session.Do("wait 0.1");
		}

		public static void Paint(crashHex.crashHexColor c, params crashHex[] cells) {
			foreach (crashHex h in cells) h.Color = c;
		}
	}
}
