// Stands in for DOTween (DG.Tweening): tweens really move, scale, rotate, fade and punch their targets on the
// engine's simulated clock; sequences, loops, relative, From, eases, OnComplete, Kill and Complete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public enum Ease { Linear, OutQuad, OutQuart, InBack, OutBack, OutBounce, OutFlash }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast }

	public abstract class Tween {
		internal object target;
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool relative, started, killed, done;
		internal TweenCallback onComplete;

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }
		internal virtual void Startup() {}
		internal abstract void Render(float time);

		// Moves to a total time; true once the end is reached (never for infinite loops).
		internal bool Goto(float t) {
			if (!started) { started = true; Startup(); }
			bool end = t >= FullDuration;
			int idx = duration > 0 ? (int)(t / duration) : 0;
			float local = t - idx * duration;
			if (end) { idx = loops - 1; local = duration; }
			Render(loopType == LoopType.Yoyo && idx % 2 == 1 ? duration - local : local);
			return end;
		}

		internal static float Eval(Ease e, float p) {
			switch (e) {
			case Ease.Linear: return p;
			case Ease.OutQuart: return 1 - (float)Math.Pow(1 - p, 4);
			case Ease.InBack: return p * p * (2.70158f * p - 1.70158f);
			case Ease.OutBack: { float q = p - 1; return 1 + q * q * (2.70158f * q + 1.70158f); }
			case Ease.OutBounce: {
				if (p < 1 / 2.75f) return 7.5625f * p * p;
				if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
				if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
				p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
			}
			case Ease.OutFlash: return p + (float)Math.Sin(p * Math.PI) * 0.1f * (1 - p);
			default: return 1 - (1 - p) * (1 - p);
			}
		}
	}

	public class Tweener : Tween {
		internal enum Kind { To, Punch, Shake }
		internal Kind kind;
		internal Func<float[]> get;
		internal Action<float[]> set;
		internal float[] start, end;
		internal float vibrato = 10;

		internal override void Startup() {
			if (start != null) return;
			start = get();
			if (relative && kind == Kind.To) for (int i = 0; i < end.Length; i++) end[i] += start[i];
		}

		internal override void Render(float time) {
			float p = duration > 0 ? time / duration : 1f;
			float[] v = new float[start.Length];
			for (int i = 0; i < v.Length; i++) {
				if (kind == Kind.To) v[i] = start[i] + (end[i] - start[i]) * Eval(ease, p);
				else if (kind == Kind.Punch) v[i] = start[i] + end[i] * (float)Math.Sin(p * Math.PI * vibrato) * (1 - p);
				else v[i] = start[i] + end[i] * (float)Math.Sin(p * Math.PI * 2 * vibrato + i * 1.7) * (1 - p);
			}
			set(v);
		}
	}

	public sealed class Sequence : Tween {
		internal readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();
		internal float lastStart, lastEnd;

		internal Sequence() { ease = Ease.Linear; }

		internal void Add(float at, Tween t) {
			DOTween.active.Remove(t);
			children.Add(new KeyValuePair<float, Tween>(at, t));
			lastStart = at;
			lastEnd = Math.Max(lastEnd, at + t.FullDuration);
			duration = Math.Max(duration, lastEnd);
		}

		internal override void Render(float time) {
			float st = duration > 0 ? Eval(ease, time / duration) * duration : 0f;
			foreach (KeyValuePair<float, Tween> c in children.ToArray()) {
				Tween t = c.Value;
				if (t.done || t.killed || st < c.Key && !(time >= duration)) continue;
				if (t.Goto(time >= duration ? t.FullDuration : st - c.Key)) {
					t.done = true;
					if (t.onComplete != null) Engine.Guard(delegate { t.onComplete(); });
				}
			}
		}
	}

	public static class DOTween {
		internal static readonly List<Tween> active = new List<Tween>();

		static DOTween() {
			Engine.AddUpdater(Update);
			Engine.OnReset += delegate { active.Clear(); };
		}

		internal static T Add<T>(T t) where T : Tween { active.Add(t); return t; }

		static void Update() {
			foreach (Tween t in active.ToArray()) {
				if (!active.Contains(t)) continue;
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if (t.killed || (!ReferenceEquals(o, null) && o == null)) { active.Remove(t); continue; }
				t.elapsed += Time.deltaTime;
				if (t.Goto(t.elapsed)) Finish(t);
			}
		}

		static void Finish(Tween t) {
			active.Remove(t);
			t.done = true;
			if (t.onComplete != null) Engine.Guard(delegate { t.onComplete(); });
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static int Complete(object target) {
			int n = 0;
			foreach (Tween t in active.ToArray()) {
				if (t.target != target || t.loops < 0 || !active.Contains(t)) continue;
				t.Goto(t.FullDuration);
				Finish(t);
				n++;
			}
			return n;
		}
		public static int Complete(object targetOrId, bool withCallbacks = false) { return Complete(targetOrId); }

		internal static int Kill(object target) {
			return active.RemoveAll(t => t.target == target);
		}

		internal static Tweener To(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration) {
			return Add(new Tweener { target = target, get = get, set = set, end = end, duration = duration });
		}
	}

	public static class ShortcutExtensions {
		static float[] V(Vector3 v) { return new float[] { v.x, v.y, v.z }; }
		static Vector3 V(float[] f) { return new Vector3(f[0], f[1], f[2]); }

		/// <summary>
		/// The snapping argument is ignored in this stub, as in every shortcut here that takes it.
		/// DOTween rounds the tweened values to whole numbers when snapping is true.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			return DOTween.To(target, () => V(target.position), f => target.position = V(f), V(endValue), duration);
		}
		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) {
			return DOTween.To(target, () => new float[] { target.position.y }, f => { Vector3 p = target.position; p.y = f[0]; target.position = p; }, new float[] { endValue }, duration);
		}
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			return DOTween.To(target, () => V(target.localPosition), f => target.localPosition = V(f), V(endValue), duration);
		}
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) {
			return DOTween.To(target, () => new float[] { target.localPosition.y }, f => { Vector3 p = target.localPosition; p.y = f[0]; target.localPosition = p; }, new float[] { endValue }, duration);
		}
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			return DOTween.To(target, () => V(target.localScale), f => target.localScale = V(f), V(endValue), duration);
		}
		public static Tweener DOScale(this Transform target, float endValue, float duration) {
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}
		/// <summary>
		/// This stub tweens localEulerAngles one component at a time and ignores mode, so a turn
		/// from 350 to 10 degrees goes back through 180. DOTween's DORotate sets the world rotation
		/// and, in Fast mode, takes the shortest way round.
		/// </summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			return DOTween.To(target, () => V(target.localEulerAngles), f => target.localEulerAngles = V(f), V(endValue), duration);
		}
		/// <summary>
		/// elasticity is ignored here, though DOTween uses it to limit how far the punch swings
		/// back past the start scale. In this stub the punch is a sine of vibrato half-waves that
		/// fades linearly back to the start.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
			Tweener t = target.DOScale(punch, duration);
			t.kind = Tweener.Kind.Punch;
			t.vibrato = vibrato;
			return t;
		}
		/// <summary>
		/// randomness and fadeOut are ignored: the shake always fades out and follows a fixed sine
		/// for each axis, so it is the same every time. DOTween shakes in random directions.
		/// </summary>
		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) {
			Tweener t = target.DOScale(strength, duration);
			t.kind = Tweener.Kind.Shake;
			t.vibrato = vibrato;
			return t;
		}
		public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target); }
		/// <summary>
		/// complete is ignored, so the tween just stops where it is, without its end values or
		/// OnComplete. DOKill(true) in DOTween completes the tween first.
		/// </summary>
		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target); }
		public static Tweener DOFade(this Material target, float endValue, float duration) {
			return DOTween.To(target, () => new float[] { target.color.a }, f => { Color c = target.color; c.a = f[0]; target.color = c; }, new float[] { endValue }, duration);
		}
	}

	public static class DOTweenModuleUI {
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) {
			return DOTween.To(target, () => new float[] { target.anchoredPosition.x, target.anchoredPosition.y }, f => target.anchoredPosition = new Vector2(f[0], f[1]), new float[] { endValue.x, endValue.y }, duration);
		}
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) {
			return DOTween.To(target, () => new float[] { target.anchoredPosition.y }, f => target.anchoredPosition = new Vector2(target.anchoredPosition.x, f[0]), new float[] { endValue }, duration);
		}
		public static Tweener DOColor(this Image target, Color endValue, float duration) {
			return DOTween.To(target, () => new float[] { target.color.r, target.color.g, target.color.b, target.color.a }, f => target.color = new Color(f[0], f[1], f[2], f[3]), new float[] { endValue.r, endValue.g, endValue.b, endValue.a }, duration);
		}
		public static Tweener DOFade(this Image target, float endValue, float duration) { return Fade(target, endValue, duration); }
		public static Tweener DOFade(this Text target, float endValue, float duration) { return Fade(target, endValue, duration); }
		static Tweener Fade(Graphic g, float endValue, float duration) {
			return DOTween.To(g, () => new float[] { g.color.a }, f => { Color c = g.color; c.a = f[0]; g.color = c; }, new float[] { endValue }, duration);
		}
	}

	public static class DOTweenModuleAudio {
		public static Tweener DOFade(this AudioSource target, float endValue, float duration) {
			return DOTween.To(target, () => new float[] { target.volume }, f => target.volume = f[0], new float[] { endValue }, duration);
		}
	}

	public static class DOTweenModuleSprite {
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) {
			return DOTween.To(target, () => new float[] { target.color.a }, f => { Color c = target.color; c.a = f[0]; target.color = c; }, new float[] { endValue }, duration);
		}
	}

	public static class TweenSettingsExtensions {
		public static Sequence Append(this Sequence s, Tween t) { s.Add(s.lastEnd, t); return s; }
		public static Sequence Join(this Sequence s, Tween t) { float e = s.lastEnd; s.Add(s.lastStart, t); s.lastEnd = Math.Max(e, s.lastEnd); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { float e = s.lastEnd; s.Add(atPosition, t); s.lastEnd = Math.Max(e, s.lastEnd); return s; }
		public static Sequence AppendInterval(this Sequence s, float interval) { s.lastEnd += interval; s.duration = Math.Max(s.duration, s.lastEnd); return s; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { t.relative = isRelative; return t; }
		// Sets the target to the given value at once and tweens back to where it was.
		public static T From<T>(this T t) where T : Tweener {
			t.started = true;
			float[] now = t.get();
			if (t.relative) for (int i = 0; i < now.Length; i++) t.end[i] += now[i];
			t.start = t.end;
			t.end = now;
			t.set(t.start);
			return t;
		}
	}
}
