// Stands in for UnityEngine.UI (and its UIBehaviour base): data holders for texts, images, buttons, inputs and sliders.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {}
}

namespace UnityEngine.UI {
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour {
		Color m_Color = Color.white;
		Material m_Material;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic {}

	public class Image : MaskableGraphic {
		Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class RawImage : MaskableGraphic {}

	public class Text : MaskableGraphic {
		string m_Text = "";
		TextAnchor m_Alignment;
		public virtual string text { get { return m_Text; } set { m_Text = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
	}

	public class Selectable : UIBehaviour {}

	public class Button : Selectable {}

	public class InputField : Selectable {
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> {}
		float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();
		public virtual float value {
			get { return m_Value; }
			set {
				// The range is fixed at 0 to 1 here, while Unity clamps to the slider's own
				// minValue and maxValue.
				float v = value < 0f ? 0f : value > 1f ? 1f : value;
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}

namespace UnityEngine.Events {
	// A persistent call is kept as (target, method name), as Unity serializes it, so copies point at copies.
	[Serializable]
	public class PersistentCall {
		public Object target;
		public string methodName;
	}

	[Serializable]
	public class UnityEvent<T0> {
		public List<PersistentCall> calls = new List<PersistentCall>();
		public void AddPersistentListener(Object target, string methodName) {
			calls.Add(new PersistentCall { target = target, methodName = methodName });
		}
		/// <summary>
		/// arg0 is ignored: each target method is called by name with no argument, and calls whose
		/// target is null or destroyed are skipped through Object's == operator.
		/// </summary>
		public void Invoke(T0 arg0) {
			foreach (PersistentCall c in calls.ToArray()) {
				if (c.target != null) UnityStandIn.Engine.Call(c.target, c.methodName);
			}
		}
	}
}

namespace UnityEngine.Serialization {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute {
		public FormerlySerializedAsAttribute(string oldName) {}
	}
}
