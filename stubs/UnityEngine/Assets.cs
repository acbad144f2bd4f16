// Stands in for UnityEngine's assets: Resources, TextAsset, Sprite, textures, AudioClip, Material, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine {
	// Text assets come from the game's Resources folder, prefabs from the player's registry; art is a blank placeholder.
	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) {
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab) && systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)) {
				TextAsset t = LoadText(path);
				if (t != null || systemTypeInstance == typeof(TextAsset)) return t;
			}
			if (systemTypeInstance == typeof(Object)) systemTypeInstance = path.StartsWith("sounds/") ? typeof(AudioClip) : null;
			if (systemTypeInstance == null || !Engine.IsArt(systemTypeInstance)) return null;
			string key = systemTypeInstance.Name + ":" + path;
			Object o;
			// An art type gets a cached placeholder for any path, found or not, where Unity gives
			// null for a path with no asset.
			if (!cache.TryGetValue(key, out o)) cache[key] = o = Engine.Placeholder(systemTypeInstance, path);
			return o;
		}

		static TextAsset LoadText(string path) {
			string key = "text:" + path;
			Object o;
			if (cache.TryGetValue(key, out o)) return (TextAsset)o;
			string dir = Path.GetDirectoryName(Path.Combine(Engine.ResourcesRoot, path));
			string nm = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir)) {
				string ext = Path.GetExtension(f);
				// Only .json and .txt load as text; Unity also imports extensions such as .bytes,
				// .xml and .csv as TextAssets.
				if ((ext == ".json" || ext == ".txt") && string.Equals(Path.GetFileNameWithoutExtension(f), nm, StringComparison.OrdinalIgnoreCase)) {
					TextAsset t = new TextAsset(File.ReadAllText(f));
					t.name = nm;
					cache[key] = t;
					return t;
				}
			}
			return null;
		}
	}

	public class TextAsset : Object {
		readonly string m_Text;
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
	}

	public class Texture : Object {
		internal int m_Width = 100, m_Height = 100;
		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		// Reads the size from a PNG header; any other image keeps the size it had.
		public bool LoadImage(byte[] data) {
			// Any non-empty bytes succeed and no pixels are decoded; Unity returns false for data
			// it cannot decode.
			if (data == null || data.Length == 0) return false;
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return true;
		}
	}

	public class Sprite : Object {
		Texture2D m_Texture;
		Rect m_Rect;
		float m_PixelsPerUnit = 100f;
		public Texture2D texture { get { return m_Texture; } }
		internal Vector2 UnitSize { get { return new Vector2(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			Sprite s = new Sprite();
			s.m_Texture = texture; s.m_Rect = rect; s.m_PixelsPerUnit = pixelsPerUnit;
			s.name = texture != null ? texture.name : "";
			return s;
		}
	}

	public class AudioClip : Object {
		/// <summary>
		/// Every clip lasts one second here, whatever the sound.
		/// </summary>
		public float length { get { return 1f; } }
	}

	public class Material : Object {
		Color m_Color = Color.white;
		Texture m_MainTexture;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
		/// <summary>
		/// Fixed to two names; in Unity the answer depends on the material's shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return propertyName == "_Color" || propertyName == "_MainTex"; }
	}

	public class ScriptableObject : Object {}
}
