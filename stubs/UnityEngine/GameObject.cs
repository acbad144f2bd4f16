// Stands in for UnityEngine.GameObject: components, active flags, component lookups.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroy;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true) {}
		internal GameObject(string name, bool register) {
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (register) Engine.Register(this);
		}

		internal void Attach(Component c) {
			c.m_GameObject = this;
			if (c is Transform) {
				// Keeps the Transform at index 0, so GetComponent<Transform> finds it first, as in
				// Unity.
				if (m_Components.Count > 0 && m_Components[0] is Transform) m_Components[0] = c; else m_Components.Insert(0, c);
				m_Transform = (Transform)c;
			} else {
				m_Components.Add(c);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy {
			get {
				for (Transform t = m_Transform; t != null; t = t.m_Parent) {
					if (!t.gameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.ActivationChanged(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) {
			if (t == typeof(Transform)) return m_Transform;
			if (t == typeof(RectTransform) || Engine.NeedsRect(t)) MakeRect();
			if (t == typeof(RectTransform)) return m_Transform;
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		internal void MakeRect() {
			if (m_Transform is RectTransform) return;
			Transform old = m_Transform;
			RectTransform r = new RectTransform();
			r.CopyFrom(old);
			Attach(r);
			old.m_Destroyed = true;
		}

		public T GetComponent<T>() {
			foreach (Component c in m_Components) if (c is T) return (T)(object)c;
			return default(T);
		}
		public T[] GetComponents<T>() {
			List<T> l = new List<T>();
			foreach (Component c in m_Components) if (c is T) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() {
			List<T> l = new List<T>();
			if (activeInHierarchy) Collect(this, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> l) {
			if (!go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components) if (c is T) l.Add((T)(object)c);
			foreach (Transform ch in go.m_Transform.m_Children) Collect(ch.gameObject, l);
		}
		public T GetComponentInParent<T>() {
			if (!activeInHierarchy) return default(T);
			for (Transform t = m_Transform; t != null; t = t.m_Parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}
}
