// Stands in for UnityEngine.Object: names, destroyed-equals-null, Destroy, DontDestroyOnLoad, Instantiate.
using System;
using UnityStandIn;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name;

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string n) { m_Name = n; }
		public string name { get { return GetName(); } set { SetName(value); } }

		internal static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}
		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives only the name, while Unity's ToString appends the object's type in brackets.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Instantiate(original, parent, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Instantiate(original, parent, worldPositionStays); }
	}
}
