// The screen as text: the live objects with position, active flag, texts, sprites and colours.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace StandInPlayer {
	/// <summary>
	/// Live lists the hierarchy flat, and Dump writes it as indented lines of text.
	/// </summary>
	public static class ScreenDump {
		// Every live object, parents before children.
		public static List<GameObject> Live() {
			List<GameObject> l = new List<GameObject>();
			// Depth first, each parent before its children, root by root in the order Engine.Roots
			// gives.
			foreach (GameObject root in Engine.Roots()) Walk(root.transform, l);
			return l;
		}
		static void Walk(Transform t, List<GameObject> l) {
			l.Add(t.gameObject);
			foreach (Transform c in t) Walk(c, l);
		}

		public static string Dump(string name) {
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in Live()) {
				// With a null name, every root is written. Otherwise every object with that name
				// is written with its subtree, even one under an inactive parent, because Live
				// walks inactive objects too.
				if (name == null ? go.transform.parent == null : go.name == name) Write(sb, go.transform, 0);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Up to two decimals, trailing zeros dropped, with a dot in any culture: 2.5 gives "2.5",
		/// 1 gives "1" and 0.333 gives "0.33".
		/// </summary>
		static string N(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
		static string C(Color c) { return "rgba(" + N(c.r) + "," + N(c.g) + "," + N(c.b) + "," + N(c.a) + ")"; }

		static void Write(StringBuilder sb, Transform t, int depth) {
			GameObject go = t.gameObject;
			// Two spaces of indent per level, then the world position x and y.
			sb.Append(' ', depth * 2).Append(go.name).Append(" (").Append(N(t.position.x)).Append(", ").Append(N(t.position.y)).Append(')');
			if (!go.activeSelf) sb.Append(" [inactive]");
			foreach (Component c in go.GetComponents<Component>()) {
				// Only MonoBehaviours from outside the assembly that defines Component get their
				// type name in angle brackets.
				if (c is MonoBehaviour && c.GetType().Assembly != typeof(Component).Assembly) sb.Append(" <").Append(c.GetType().Name).Append('>');
				Text tx = c as Text;
				// Newlines are escaped so that each object stays on one line; an empty Text still
				// prints "".
				if (tx != null) sb.Append(" \"").Append(tx.text.Replace("\n", "\\n")).Append('"');
				TextMesh tm = c as TextMesh;
				if (tm != null && tm.text.Length > 0) sb.Append(" \"").Append(tm.text).Append('"');
				InputField inf = c as InputField;
				if (inf != null) sb.Append(" input=\"").Append(inf.text).Append('"');
				Slider sl = c as Slider;
				if (sl != null) sb.Append(" value=").Append(N(sl.value));
				Image im = c as Image;
				if (im != null) Art(sb, im.sprite, im.color, im.enabled);
				SpriteRenderer sr = c as SpriteRenderer;
				if (sr != null) Art(sb, sr.sprite, sr.color, sr.enabled);
			}
			sb.Append('\n');
			// An inactive object gets its own line, but none for its children.
			if (!go.activeSelf) return;
			foreach (Transform ch in t) Write(sb, ch, depth + 1);
		}

		static void Art(StringBuilder sb, Sprite s, Color c, bool enabled) {
			if (s != null) sb.Append(" sprite=").Append(s.name);
			// The colour is printed only when it differs from opaque white.
			if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1) sb.Append(" color=").Append(C(c));
			// Hidden means the component is disabled, which is separate from the object being
			// inactive.
			if (!enabled) sb.Append(" [hidden]");
		}
	}
}
