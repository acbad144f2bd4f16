// Stands in for UnityEngine.Animator: parameters and a small state machine (states with a length and a tag,
// transitions on parameters or at the state's end, animation events, StateMachineBehaviour callbacks).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine {
	public class RuntimeAnimatorController : Object {}

	public struct AnimatorStateInfo {
		internal string m_Tag;
		public bool IsTag(string tag) { return m_Tag == tag; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
	}

	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		[NonSerialized] Dictionary<string, float> m_Params;
		[NonSerialized] AnimatorController.State m_State;
		[NonSerialized] float m_Time;
		[NonSerialized] Dictionary<object, List<StateMachineBehaviour>> m_Behaviours;

		AnimatorController Controller { get { return runtimeAnimatorController as AnimatorController; } }
		Dictionary<string, float> Params {
			get {
				if (m_Params == null) {
					m_Params = new Dictionary<string, float>();
					if (Controller != null) foreach (KeyValuePair<string, float> p in Controller.defaults) m_Params[p.Key] = p.Value;
				}
				return m_Params;
			}
		}

		/// <summary>
		/// Any name is accepted and every parameter kind shares one float map, where Unity warns
		/// and ignores a parameter the controller does not define.
		/// </summary>
		public void SetTrigger(string name) { Params[name] = 1f; }
		public void SetInteger(string name, int value) { Params[name] = value; }
		public int GetInteger(string name) { float v; return Params.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { Params[name] = value; }
		public void SetBool(string name, bool value) { Params[name] = value ? 1f : 0f; }

		internal void Tick(float dt) {
			AnimatorController c = Controller;
			if (c == null || c.states.Count == 0) return;
			if (m_State == null) { Enter(c.states[0]); return; }
			float prev = m_Time;
			m_Time += dt;
			foreach (AnimatorController.Event e in m_State.events) {
				if (e.time > prev && e.time <= m_Time || (prev == 0f && e.time == 0f)) Engine.SendMessage(gameObject, e.function);
				if (m_State == null || m_Destroyed) return;
			}
			// A transition switches state at once with no blending, and an any-state transition
			// never re-enters the current state, which Unity allows by default.
			AnimatorController.Transition t = Find(c.any, true) ?? Find(m_State.transitions, false);
			Callback(2);
			if (t != null) {
				Callback(3);
				Enter(c.Get(t.to));
			} else if (m_State.loop && m_Time >= m_State.length) {
				m_Time -= m_State.length;
			}
		}

		AnimatorController.Transition Find(List<AnimatorController.Transition> list, bool any) {
			foreach (AnimatorController.Transition t in list) {
				if (any && t.to == m_State.name) continue;
				bool ok;
				float v;
				Params.TryGetValue(t.param ?? "", out v);
				switch (t.cond) {
				case AnimatorController.Cond.AtEnd: ok = m_Time >= m_State.length; break;
				case AnimatorController.Cond.Trigger: ok = v != 0f; break;
				case AnimatorController.Cond.Equals: ok = v == t.value; break;
				case AnimatorController.Cond.NotEqual: ok = v != t.value; break;
				case AnimatorController.Cond.Greater: ok = v > t.value; break;
				default: ok = v < t.value; break;
				}
				if (ok) {
					if (t.cond == AnimatorController.Cond.Trigger) Params[t.param] = 0f;
					return t;
				}
			}
			return null;
		}

		void Enter(AnimatorController.State s) {
			m_State = s;
			m_Time = 0f;
			Callback(1);
		}

		void Callback(int kind) {
			AnimatorController.State s = m_State;
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Tag = s.tag;
			foreach (StateMachineBehaviour b in Behaviours(Controller, Controller.behaviours).ToArray()) Run(b, kind, info);
			foreach (StateMachineBehaviour b in Behaviours(s, s.behaviours).ToArray()) Run(b, kind, info);
		}

		void Run(StateMachineBehaviour b, int kind, AnimatorStateInfo info) {
			Engine.Guard(delegate {
				// Every callback gets layer 0 and a state info that holds only the tag, so nothing
				// else about the state can be read from it.
				if (kind == 1) b.OnStateEnter(this, info, 0);
				else if (kind == 2) b.OnStateUpdate(this, info, 0);
				else b.OnStateExit(this, info, 0);
			});
		}

		List<StateMachineBehaviour> Behaviours(object owner, List<Type> types) {
			if (m_Behaviours == null) m_Behaviours = new Dictionary<object, List<StateMachineBehaviour>>();
			List<StateMachineBehaviour> l;
			if (!m_Behaviours.TryGetValue(owner, out l)) {
				l = new List<StateMachineBehaviour>();
				foreach (Type t in types) l.Add((StateMachineBehaviour)Activator.CreateInstance(t));
				m_Behaviours[owner] = l;
			}
			return l;
		}
	}
}

namespace UnityStandIn {
	using UnityEngine;

	// The plainest stand-in for an animation controller asset; the player defines one per animated prefab.
	public class AnimatorController : RuntimeAnimatorController {
		public enum Cond { Trigger, Equals, NotEqual, Greater, Less, AtEnd }
		public class Event { public float time; public string function; }
		public class Transition { public string to, param; public Cond cond; public float value; }
		public class State {
			public string name, tag;
			public float length;
			public bool loop;
			public readonly List<Event> events = new List<Event>();
			public readonly List<Type> behaviours = new List<Type>();
			public readonly List<Transition> transitions = new List<Transition>();
			public State On(string param, Cond cond, float value, string to) {
				transitions.Add(new Transition { to = to, param = param, cond = cond, value = value });
				return this;
			}
			public State OnTrigger(string trigger, string to) { return On(trigger, Cond.Trigger, 0f, to); }
			public State AtEnd(string to) { return On(null, Cond.AtEnd, 0f, to); }
			public State Call(float time, string function) { events.Add(new Event { time = time, function = function }); return this; }
			public State With<T>() where T : StateMachineBehaviour { behaviours.Add(typeof(T)); return this; }
		}

		public readonly Dictionary<string, float> defaults = new Dictionary<string, float>();
		public readonly List<State> states = new List<State>();
		public readonly List<Transition> any = new List<Transition>();
		public readonly List<Type> behaviours = new List<Type>();

		public AnimatorController(string name) { this.name = name; }
		public AnimatorController Param(string name, float value) { defaults[name] = value; return this; }
		public State AddState(string name, float length, string tag = null, bool loop = false) {
			State s = new State { name = name, length = length, tag = tag, loop = loop };
			states.Add(s);
			return s;
		}
		public AnimatorController Any(string param, Cond cond, float value, string to) {
			any.Add(new Transition { to = to, param = param, cond = cond, value = value });
			return this;
		}
		public AnimatorController With<T>() where T : StateMachineBehaviour { behaviours.Add(typeof(T)); return this; }
		internal State Get(string n) { return states.Find(s => s.name == n); }
	}
}
