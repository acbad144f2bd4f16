// Stands in for UnityEngine's platform services: Application, PlayerPrefs, Debug, Time, Input, Screen, SystemInfo, Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityStandIn;

namespace UnityEngine {
	public static class Application {
		/// <summary>
		/// Unlike Unity, which reports the built bundle identifier, the value comes from the APP_ID
		/// environment variable, with a fixed fallback.
		/// </summary>
		public static string identifier { get { return Environment.GetEnvironmentVariable("APP_ID") ?? "com.example.puzzle"; } }
		public static string persistentDataPath {
			get {
				string p = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// Platform and language are fixed values here, whatever machine runs the code.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>
		/// Only writes the URL to the log; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
	}

	// Kept in a JSON file in persistentDataPath, written on each change.
	public static class PlayerPrefs {
		static Dictionary<string, JsonElement> prefs;
		static string file;

		static Dictionary<string, JsonElement> Prefs {
			get {
				string f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				if (prefs == null || f != file) {
					file = f;
					prefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(f)) : new Dictionary<string, JsonElement>();
				}
				return prefs;
			}
		}
		static void Set(string key, object v) {
			Prefs[key] = JsonSerializer.SerializeToElement(v);
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
		internal static void Forget() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) File.WriteAllText(file, JsonSerializer.Serialize(prefs)); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			JsonElement e; int v;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue) {
			JsonElement e;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) {
			JsonElement e;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
	}

	public static class Debug {
		public static void Log(object message) { Engine.Write(message == null ? "Null" : message.ToString()); }
	}

	public static class Time {
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
	}

	public static class Input {
		internal static Vector3 pos;
		internal static bool held, wasHeld;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), wasKeys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return pos; } }
		/// <summary>
		/// Only the left button (0) ever reads as held; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !wasKeys.Contains(key); }
		public static bool multiTouchEnabled { get; set; }
	}

	public static class Screen {
		public static bool fullScreen { get; set; }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "Desktop PC"; } }
	}

	// Orthographic, fixed aspect; screen units map one to one onto world units.
	public class Camera : Behaviour {
		[NonSerialized] static Camera m_Main;
		/// <summary>
		/// Unity returns null when no enabled camera is tagged MainCamera; this stub instead
		/// creates a camera object on first use.
		/// </summary>
		public static Camera main {
			get {
				if (m_Main == null) {
					using (Engine.Assets()) {
						m_Main = new GameObject("Main Camera").AddComponent<Camera>();
					}
				}
				return m_Main;
			}
		}
		internal static void Forget() { m_Main = null; }
		/// <summary>
		/// Both values are fixed: the aspect never follows a real screen, and ScreenToWorldPoint
		/// returns its input unchanged instead of projecting through the camera.
		/// </summary>
		public float aspect { get { return 9f / 16f; } }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}
}
