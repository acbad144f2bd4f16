// Stands in for UnityEngine.Transform and RectTransform (a 2D hierarchy: position, z rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine {
	/// <summary>
	/// The stub tracks rotation only about z: x and y euler angles are stored but used by no
	/// transform math, unlike Unity's full 3D rotation.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal Vector3 m_LocalPosition;
		internal Vector3 m_LocalEuler;
		internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		internal void CopyFrom(Transform o) {
			m_LocalPosition = o.m_LocalPosition; m_LocalEuler = o.m_LocalEuler; m_LocalScale = o.m_LocalScale;
			m_Parent = o.m_Parent; m_Children = o.m_Children;
			if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(o)] = this;
			foreach (Transform c in m_Children) c.m_Parent = this;
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalEuler; } set { m_LocalEuler = value; } }
		public Vector3 lossyScale {
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}
		internal float WorldAngle { get { return m_LocalEuler.z + (m_Parent == null ? 0f : m_Parent.WorldAngle); } }

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		static Vector3 Rot(Vector3 p, float degrees) {
			double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
			return new Vector3((float)(p.x * c - p.y * s), (float)(p.x * s + p.y * c), p.z);
		}
		public Vector3 TransformPoint(Vector3 p) {
			for (Transform t = this; t != null; t = t.m_Parent) {
				// Applies each level's scale, then z rotation, then translation, walking from this
				// transform up to the root.
				p = Rot(Vector3.Scale(t.m_LocalScale, p), t.m_LocalEuler.z) + t.m_LocalPosition;
			}
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			p = Rot(p - m_LocalPosition, -m_LocalEuler.z);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulers) { m_LocalEuler += eulers; }
		public void Translate(Vector3 translation) { position += Rot(translation, WorldAngle); }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 wp = position, ws = lossyScale;
			float wa = WorldAngle;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			// Only the z angle, scale and position are restored here; stored x and y euler angles
			// stay as they were.
			if (worldPositionStays) {
				m_LocalEuler.z = wa - (p == null ? 0f : p.WorldAngle);
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				position = wp;
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject);
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }
		public void SetAsFirstSibling() { Sibling(0); }
		public void SetAsLastSibling() { Sibling(-1); }
		void Sibling(int i) {
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			if (i < 0) m_Parent.m_Children.Add(this); else m_Parent.m_Children.Insert(i, this);
		}
	}

	public class RectTransform : Transform {
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		/// <summary>
		/// Unlike Unity, anchors and pivot are not modelled: anchoredPosition is simply the local x
		/// and y, and rect is always centred on the origin.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Rect rect { get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); } }
		public void GetWorldCorners(Vector3[] fourCornersArray) {
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
		}
	}
}
