// The engine stand-in's frame loop and the host's side of it: lifecycle messages on a simulated clock,
// coroutines, Invoke, Instantiate, Destroy, scenes and prefabs registered by the player, placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityStandIn {
	public static class Engine {
		public static float FrameTime = 1f / 30f;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Action<string> LogSink = Console.WriteLine;
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static event Action OnReset;
		public static string CurrentScene { get; private set; }
		public static int FrameCount { get; private set; }

		internal static double time, levelLoadTime;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Action> updaters = new List<Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Assembly engineAssembly = typeof(Object).Assembly;
		static string pendingScene;
		static int assetDepth;
		static List<Component> assetComponents, deferred;
		static readonly List<KeyValuePair<Component, string>> leftEmpty = new List<KeyValuePair<Component, string>>();

		class Invocation { public MonoBehaviour owner; public string method; public double at; public float repeat; }

		// ---- the host's side

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
		public static void RegisterPrefab(string path, GameObject prefab) { prefabs[path] = prefab; }
		public static void AddUpdater(Action updater) { if (!updaters.Contains(updater)) updaters.Add(updater); }

		// A reference the scene leaves empty on purpose (the script treats it as optional): no placeholder.
		public static void LeaveEmpty(Component c, string field) { leftEmpty.Add(new KeyValuePair<Component, string>(c, field)); }

		// Objects made inside this scope are assets (prefabs): not in a scene, no lifecycle until instantiated.
		public static IDisposable Assets() { return new AssetScope(); }
		class AssetScope : IDisposable {
			public AssetScope() { if (assetDepth++ == 0) assetComponents = new List<Component>(); }
			public void Dispose() {
				if (assetDepth == 1) { FillPlaceholders(assetComponents); assetComponents = null; }
				assetDepth--;
			}
		}

		public static void LoadSceneNow(string name) { DoLoadScene(name); }
		public static void LoadScene(string name) { pendingScene = name; }

		public static void SetMouse(Vector3 position, bool held) { Input.pos = position; Input.held = held; }
		public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }

		public static void Run(float seconds) {
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Step();
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour mb in Behaviours(false)) CallMessage(mb, "OnApplicationPause", paused);
		}

		public static List<GameObject> Roots() {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in objects) if (go.m_Transform.m_Parent == null) l.Add(go);
			return l;
		}

		public static void Reset() {
			foreach (GameObject go in objects) go.m_Destroyed = true;
			objects.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear();
			prefabs.Clear(); scenes.Clear(); Log.Clear(); Errors.Clear(); leftEmpty.Clear();
			pendingScene = null; CurrentScene = null; deferred = null; assetDepth = 0; assetComponents = null;
			time = levelLoadTime = 0; FrameCount = 0;
			Input.held = Input.wasHeld = false; Input.keys.Clear(); Input.wasKeys.Clear();
			Camera.Forget(); PlayerPrefs.Forget();
			if (OnReset != null) OnReset();
		}

		public static void Write(string s) {
			Log.Add(s);
			if (Log.Count > 20000) Log.RemoveRange(0, 10000);
			if (LogSink != null) LogSink(s);
		}

		// Runs a piece of the game's code the way Unity does: an exception is logged and play goes on.
		public static void Guard(Action a) {
			try { a(); }
			catch (Exception e) {
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Errors.Add(e.ToString());
				Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		// Calls a method by name (any visibility, as Invoke and SendMessage do); null when there is none.
		public static object Call(object target, string method, params object[] args) {
			MethodInfo m = FindMethod(target.GetType(), method, args.Length);
			if (m == null) { Write("Method " + target.GetType().Name + "." + method + " not found"); return null; }
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}

		// An animation event or SendMessage: every script on the object that has the method gets the call.
		public static void SendMessage(GameObject go, string method) {
			foreach (Component c in go.m_Components.ToArray()) {
				if (c is MonoBehaviour && FindMethod(c.GetType(), method, 0) != null) CallMessage(c, method);
			}
		}

		// ---- the frame

		public static void Step() {
			FrameCount++;
			time += FrameTime;
			foreach (MonoBehaviour mb in Behaviours(true)) {
				if (!mb.m_Started && Alive(mb)) { mb.m_Started = true; CallMessage(mb, "Start"); }
			}
			foreach (MonoBehaviour mb in Behaviours(true)) {
				// Only Start and Update are sent each frame. This stub never sends LateUpdate or
				// FixedUpdate, which Unity calls on enabled scripts every frame and on every
				// physics step.
				if (mb.m_Started && Alive(mb)) CallMessage(mb, "Update");
			}
			foreach (Action u in updaters.ToArray()) Guard(u);
			RunRoutines();
			RunInvokes();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray()) {
					Animator a = c as Animator;
					if (a != null && a.enabled && !a.m_Destroyed) Guard(delegate { a.Tick(FrameTime); });
				}
			}
			Input.wasHeld = Input.held;
			Input.wasKeys.Clear(); Input.wasKeys.UnionWith(Input.keys);
			while (destroyQueue.Count > 0) {
				Object[] q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				DoLoadScene(s);
			}
		}

		static bool Alive(Behaviour b) { return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours(bool onlyEnabled) {
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awoken && (!onlyEnabled || mb.enabled)) l.Add(mb);
				}
			}
			return l;
		}

		// ---- lifecycle

		internal static void Register(GameObject go) {
			if (assetDepth > 0) go.m_IsAsset = true; else objects.Add(go);
		}

		internal static bool Live(GameObject go) { return !go.m_IsAsset && !go.m_Destroyed && objects.Contains(go); }

		internal static void ComponentAdded(Component c) {
			GameObject go = c.gameObject;
			if (go.m_IsAsset) { if (assetComponents != null) assetComponents.Add(c); return; }
			if (deferred != null) { deferred.Add(c); return; }
			if (go.activeInHierarchy && objects.Contains(go)) Wake(c);
		}

		static void Wake(Component c) {
			if (c.m_Awoken) return;
			c.m_Awoken = true;
			Guard(c.OnEngineAwake);
			if (c is MonoBehaviour) CallMessage(c, "Awake");
			if (c is Behaviour) UpdateEnable((Behaviour)c);
		}

		static void UpdateEnable(Behaviour b) {
			bool on = b.enabled && b.gameObject.activeInHierarchy && !b.m_Destroyed;
			if (on == b.m_EnableNotified) return;
			b.m_EnableNotified = on;
			if (b is MonoBehaviour) CallMessage(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b) { if (b.m_Awoken) UpdateEnable(b); }

		internal static void ActivationChanged(GameObject go) {
			if (deferred != null || !Live(go)) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in Subtree(go)) {
				if (!c.m_Awoken) { if (c.gameObject.activeInHierarchy) Wake(c); }
				else if (c is Behaviour) UpdateEnable((Behaviour)c);
				if (!active) routines.RemoveAll(r => r.owner == c);
			}
		}

		static List<Component> Subtree(GameObject go) {
			List<Component> l = new List<Component>(go.m_Components);
			foreach (Transform t in go.m_Transform.m_Children) l.AddRange(Subtree(t.gameObject));
			return l;
		}

		internal static void Destroy(Object o) {
			if (!Object.IsNull(o) && !destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		static void DestroyNow(Object o) {
			if (o.m_Destroyed) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null) {
				foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray()) Kill(c);
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				go.m_Destroyed = true;
				objects.Remove(go);
			} else if (comp != null) {
				// Destroying a Transform is silently ignored here. Unity refuses it with a logged
				// error telling the caller to destroy the GameObject instead.
				if (comp is Transform) return;
				Kill(comp);
				comp.gameObject.m_Components.Remove(comp);
			} else {
				o.m_Destroyed = true;
			}
		}

		static void Kill(Component c) {
			Behaviour b = c as Behaviour;
			if (b != null && b.m_EnableNotified) { b.m_EnableNotified = false; if (b is MonoBehaviour) CallMessage(b, "OnDisable"); }
			if (c is MonoBehaviour && c.m_Awoken) CallMessage(c, "OnDestroy");
			c.m_Destroyed = true;
		}

		static void DoLoadScene(string name) {
			Action builder;
			if (!scenes.TryGetValue(name, out builder)) {
				Write("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject root in Roots()) if (!root.m_DontDestroy) DestroyNow(root);
			CurrentScene = name;
			levelLoadTime = time;
			Build(builder);
		}

		// Runs a scene builder the way a scene loads: every object first, then the empty references filled, then Awake.
		static void Build(Action builder) {
			deferred = new List<Component>();
			Guard(builder);
			FillPlaceholders(deferred);
			List<Component> made = deferred;
			deferred = null;
			foreach (Component c in made) if (!c.m_Destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		// ---- coroutines and Invoke

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e) {
			Coroutine c = new Coroutine { owner = owner, routine = e };
			if (e == null) { c.done = true; return c; }
			Advance(c);
			if (!c.done) routines.Add(c);
			return c;
		}

		static void Advance(Coroutine c) {
			bool more = false;
			Guard(delegate { more = c.routine.MoveNext(); });
			if (!more) { c.done = true; return; }
			c.waiting = c.routine.Current;
			c.frame = FrameCount;
			WaitForSeconds w = c.waiting as WaitForSeconds;
			if (w != null) c.resumeAt = time + w.seconds;
		}

		static bool Ready(Coroutine c) {
			if (c.waiting is WaitForSeconds) return time >= c.resumeAt - 1e-6;
			if (c.waiting is Coroutine) return ((Coroutine)c.waiting).done;
			if (c.waiting is CustomYieldInstruction && ((CustomYieldInstruction)c.waiting).keepWaiting) return false;
			return FrameCount > c.frame;
		}

		static void RunRoutines() {
			foreach (Coroutine c in routines.ToArray()) {
				if (!c.done && (c.owner.m_Destroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
				if (!c.done && Ready(c)) Advance(c);
				if (c.done) routines.Remove(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) {
			invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner) { invokes.RemoveAll(i => i.owner == owner); }

		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.owner.m_Destroyed) { invokes.Remove(i); continue; }
				if (time < i.at - 1e-6 || !invokes.Contains(i)) continue;
				if (i.repeat < 0) invokes.Remove(i); else i.at += Math.Max(i.repeat, FrameTime);
				Guard(delegate { Call(i.owner, i.method); });
			}
		}

		// ---- messages

		static MethodInfo FindMethod(Type t, string name, int argc) {
			string key = t.FullName + "." + name + "/" + argc;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type k = t; k != null && found == null; k = k.BaseType) {
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}

		static void CallMessage(Component c, string name, params object[] args) {
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m != null) Guard(delegate { m.Invoke(c, args); });
		}

		// ---- Instantiate: a deep copy whose references into the copied tree point at the copies

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Clone(src, map);
			foreach (KeyValuePair<object, object> p in map) {
				if (p.Key is Component) CopyFields(p.Key, p.Value, map, typeof(Object));
			}
			copy.name = src.name + "(Clone)";
			Transform ct = copy.m_Transform;
			if (src.m_Transform.m_Parent != null) { ct.m_LocalPosition = src.m_Transform.position; ct.m_LocalScale = src.m_Transform.lossyScale; }
			List<GameObject> made = new List<GameObject>();
			foreach (object o in map.Keys) if (o is GameObject) made.Add((GameObject)map[o]);
			foreach (GameObject go in made) Register(go);
			if (parent != null) ct.SetParent(parent, worldPositionStays);
			foreach (GameObject go in made) {
				foreach (Component c in go.m_Components.ToArray()) ComponentAdded(c);
			}
			return (Object)map[original];
		}

		static GameObject Clone(GameObject src, Dictionary<object, object> map) {
			GameObject go = new GameObject(src.name, false);
			go.m_ActiveSelf = src.m_ActiveSelf;
			if (src.m_Transform is RectTransform) go.MakeRect();
			map[src] = go;
			foreach (Component c in src.m_Components) {
				if (c is Transform) { map[c] = go.m_Transform; continue; }
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in src.m_Transform.m_Children) {
				GameObject cc = Clone(ch.gameObject, map);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		// Unity's rule: engine data is copied whole; a script's public and [SerializeField] fields are copied.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stop) {
			for (Type t = src.GetType(); t != stop && t != null; t = t.BaseType) {
				bool engine = t.Assembly == engineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly && !engine) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v;
					if (Copy(f.GetValue(src), map, engine, out v)) f.SetValue(dst, v);
				}
			}
		}

		static bool Copy(object v, Dictionary<object, object> map, bool engine, out object result) {
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			Type vt = v.GetType();
			object m;
			if (v is Object) { if (map.TryGetValue(v, out m)) result = m; return true; }
			if (vt.IsArray) {
				Array a = (Array)v, n = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; Copy(a.GetValue(i), map, engine, out e); n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) { object c; Copy(e, map, engine, out c); n.Add(c); }
				result = n;
				return true;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && vt.Assembly != typeof(object).Assembly) {
				object n = Activator.CreateInstance(vt, true);
				CopyFields(v, n, map, typeof(object));
				result = n;
				return true;
			}
			return engine;
		}

		// ---- placeholders for the references a builder leaves empty (engine types and art only)

		internal static bool IsArt(Type t) {
			return t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) || t == typeof(AudioClip) || t == typeof(Material);
		}

		internal static bool NeedsRect(Type t) {
			return typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t) || t == typeof(Canvas);
		}

		internal static Object Placeholder(Type t, string name) {
			Object o;
			if (t == typeof(Sprite)) o = Sprite.Create((Texture2D)Placeholder(typeof(Texture2D), name), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
			else if (typeof(Texture).IsAssignableFrom(t)) o = new Texture2D(100, 100);
			else o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}

		static bool Fillable(Type t) {
			if (t.Assembly != engineAssembly || t.IsAbstract) return false;
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || IsArt(t);
		}

		static object PlaceholderFor(Type t, string name, Component owner) {
			if (IsArt(t)) return Placeholder(t, name);
			GameObject go = new GameObject(name);
			go.m_Transform.SetParent(owner.transform, false);
			if (owner.transform is RectTransform) go.MakeRect();
			if (t == typeof(GameObject)) return go;
			Component c = go.AddComponent(t);
			if (c is Selectable) go.AddComponent<Image>();
			return c;
		}

		static void FillPlaceholders(List<Component> made) {
			foreach (Component c in made.ToArray()) {
				for (Type t = c.GetType(); t.Assembly != engineAssembly; t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (leftEmpty.Contains(new KeyValuePair<Component, string>(c, f.Name))) continue;
						Type ft = f.FieldType;
						object v = f.GetValue(c);
						if (ft == typeof(string)) {
							if (v == null) f.SetValue(c, "");
						} else if (ft.IsArray && Fillable(ft.GetElementType())) {
							Array a = (Array)v ?? Array.CreateInstance(ft.GetElementType(), 0);
							for (int i = 0; i < a.Length; i++) {
								if (Object.IsNull((Object)a.GetValue(i))) a.SetValue(PlaceholderFor(ft.GetElementType(), f.Name + i, c), i);
							}
							f.SetValue(c, a);
						} else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
							if (v == null) f.SetValue(c, Activator.CreateInstance(ft));
						} else if (Fillable(ft) && Object.IsNull((Object)v)) {
							// An empty engine-type or art reference gets a placeholder unless
							// LeaveEmpty named it. The placeholder is either a new child object
							// carrying the component, or a blank sprite, texture, clip or
							// material. In Unity such a field simply stays null.
							f.SetValue(c, PlaceholderFor(ft, f.Name, c));
						}
					}
				}
			}
		}
	}
}
