// The start: does the Unity player's part. It registers the scene builders and prefabs, loads the first
// scene, runs frames on the simulated clock and passes on the user's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace StandInPlayer {
	public static class Player {
		public const string FirstScene = "splashScene";

		static void Main(string[] args) {
			if (args.Length > 0 && args[0] == "--tracker-example") {
				TrackerExample.Run();
				return;
			}
			Boot();
			string line;
			while ((line = Console.ReadLine()) != null) {
				if (line.Trim() == "quit") break;
				string output = Do(line);
				if (output.Length > 0) Console.Write(output);
			}
		}

		// A fresh start: the engine, the game's singletons (their private static instance) and saved data as found in GAME_DATA.
		public static void Boot() {
			Engine.Reset();
			foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
					if (f.FieldType == t && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
				}
			}
			Scenes.Register();
			Engine.LoadSceneNow(FirstScene);
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// Runs one typed command and returns what it prints.
		public static string Do(string command) {
			string[] w = command.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return "";
			switch (w[0]) {
			case "wait":
				Engine.Run(F(w[1]));
				return "";
			case "call":
				return Call(w[1], w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : null);
			case "type":
				Find<InputField>(w[1]).text = w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : "";
				Engine.Step();
				return "";
			case "slide":
				Find<Slider>(w[1]).value = F(w[2]);
				Engine.Step();
				return "";
			case "tap":
				Engine.SetMouse(new Vector3(F(w[1]), F(w[2]), 0), true);
				Engine.Step();
				Engine.SetMouse(new Vector3(F(w[1]), F(w[2]), 0), false);
				Engine.Step();
				return "";
			case "drag":
				for (int i = 1; i + 1 < w.Length; i += 2) {
					Engine.SetMouse(new Vector3(F(w[i]), F(w[i + 1]), 0), true);
					Engine.Step();
				}
				Engine.SetMouse(Input.mousePosition, false);
				Engine.Step();
				return "";
			case "pause":
			case "resume":
				Engine.Pause(w[0] == "pause");
				Engine.Step();
				return "";
			case "dump":
				return ScreenDump.Dump(w.Length > 1 ? w[1] : null);
			default:
				return "unknown command: " + w[0] + "\n";
			}
		}

		// What a button's OnClick does: calls a public method on the active component of that type
		// (TYPE[N]: the N-th of them on the screen, counting from 0).
		static string Call(string target, string arg) {
			int dot = target.LastIndexOf('.'), n = 0;
			string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
			if (typeName.EndsWith("]")) {
				int b = typeName.IndexOf('[');
				n = int.Parse(typeName.Substring(b + 1, typeName.Length - b - 2));
				typeName = typeName.Substring(0, b);
			}
			Component c = Find<Component>(null, typeName, n);
			if (c == null) return "no active " + typeName + "\n";
			MethodInfo m = null;
			foreach (MethodInfo mi in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)) {
				if (mi.Name == method && mi.GetParameters().Length == (arg == null ? 0 : 1)) m = mi;
			}
			if (m == null) return "no method " + target + "\n";
			object[] args = arg == null ? new object[0] : new object[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
			Engine.Guard(delegate { m.Invoke(c, args); });
			Engine.Step();
			return "";
		}

		// The n-th active component of a type (by class name, or T) on an object (by name, or any).
		public static T Find<T>(string objectName, string typeName = null, int n = 0) where T : class {
			foreach (GameObject go in ScreenDump.Live()) {
				if (!go.activeInHierarchy || objectName != null && go.name != objectName) continue;
				foreach (Component c in go.GetComponents<Component>()) {
					if (c is T && (typeName == null || c.GetType().Name == typeName) && (!(c is Behaviour) || ((Behaviour)c).enabled) && n-- == 0) return c as T;
				}
			}
			return null;
		}
	}
}
