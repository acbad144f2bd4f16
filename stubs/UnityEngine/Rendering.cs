// Stands in for UnityEngine's rendering and sound components: data holders, nothing is drawn or heard.
using System;
using UnityStandIn;

namespace UnityEngine {
	public class Renderer : Component {
		bool m_Enabled = true;
		Material m_Material;
		int m_SortingOrder;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public Material material {
			get {
				if (m_Material == null) m_Material = new Material();
				return m_Material;
			}
		}
		/// <summary>
		/// The base renderer reports zero-size bounds at the transform's position, while Unity
		/// computes them from the rendered geometry.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer {
		Sprite m_Sprite;
		Color m_Color = Color.white;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Vector2 size { get { return m_Sprite == null ? Vector2.zero : m_Sprite.UnitSize; } }
		/// <summary>
		/// Scales the sprite size by lossyScale but ignores rotation, so a rotated sprite keeps an
		/// axis-aligned box of the unrotated size.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class MeshRenderer : Renderer {}

	public class LineRenderer : Renderer {
		/// <summary>
		/// Holds exactly two points with no positionCount, so SetPosition with an index above 1
		/// throws IndexOutOfRangeException.
		/// </summary>
		internal Vector3[] m_Positions = new Vector3[2];
		Color m_StartColor = Color.white, m_EndColor = Color.white;
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}

	public class TextMesh : Component {
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class Canvas : Behaviour {}

	// Plays for a short fixed time on the simulated clock.
	public class ParticleSystem : Component {
		public bool playOnAwake = true;
		public float duration = 1f;
		[NonSerialized] double m_Until = -1;
		internal override void OnEngineAwake() { if (playOnAwake) Play(); }
		public void Play() { m_Until = Engine.time + duration; }
		public bool isPlaying { get { return Engine.time < m_Until; } }
		public bool IsAlive() { return isPlaying; }
	}

	// Keeps its state; no sound is made.
	public class AudioSource : Behaviour {
		AudioClip m_Clip;
		float m_Volume = 1f;
		bool m_Loop;
		bool m_PlayOnAwake = true;
		[NonSerialized] double m_Until = -1;
		[NonSerialized] internal AudioClip m_LastOneShot;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = value < 0 ? 0 : value > 1 ? 1 : value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return Engine.time < m_Until; } }
		internal override void OnEngineAwake() { if (m_PlayOnAwake && m_Clip != null) Play(); }
		/// <summary>
		/// With loop set the deadline is double.MaxValue, so isPlaying stays true until Stop;
		/// PlayOneShot only records the clip and does not change isPlaying.
		/// </summary>
		public void Play() { m_Until = m_Loop ? double.MaxValue : Engine.time + (m_Clip != null ? m_Clip.length : 0f); }
		public void Stop() { m_Until = -1; }
		public void PlayOneShot(AudioClip clip) { m_LastOneShot = clip; }
	}

	// Legacy animation: records the clips queued.
	public class Animation : Behaviour {
		[NonSerialized] internal string m_LastQueued;
		/// <summary>
		/// Returns a new AnimationState holding only the name, which the component keeps no link
		/// to; nothing is played.
		/// </summary>
		public AnimationState PlayQueued(string animation) {
			m_LastQueued = animation;
			AnimationState s = new AnimationState();
			s.name = animation;
			return s;
		}
	}

	public class AnimationState {
		public string name;
	}
}
