// Stand-in for DOTween (DG.Tweening): a small working tween engine. Tweens move their value over
// the engine's frames (driven by SdkSupport.FrameRunner), start from the value found when they
// begin, fire OnUpdate each step and OnComplete at the end; Kill(complete) works, and IsActive holds
// until then. A tween whose Unity target is destroyed is dropped silently (DOTween's safe mode).
// Only what src/ calls.
using System;
using System.Collections.Generic;
using SdkSupport;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);

	/// <summary>
	/// Only part of DOTween's Ease set is defined here; eases DOTween also has, such as the Elastic
	/// and Bounce ones, do not exist in this stub.
	/// </summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack }
	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal object target, id;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled, playing = true, begun, complete, killed;
		internal TweenCallback onComplete, onUpdate;

		internal abstract void Begin();
		internal abstract void Apply(float eased);
		public bool IsComplete() { return complete; }
		public bool IsActive() { return !killed; }
		public void Play() { playing = true; }

		public void Kill(bool complete = false)
		{
			if (killed) return;
			if (complete && !this.complete)
			{
				if (!begun) { begun = true; Begin(); }
				Apply(EaseValue(ease, loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f));
				this.complete = true;
				if (onComplete != null) onComplete();
			}
			killed = true;
			DOTween.active.Remove(this);
		}

		// One frame: returns false once the tween is finished or killed.
		internal bool Step()
		{
			if (killed) return false;
			if (target is UnityEngine.Object o && o == null) { Kill(); return false; }
			if (!playing) return true;
			elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			if (elapsed < delay) return true;
			if (!begun) { begun = true; Begin(); }
			float t = elapsed - delay, total = loops < 0 ? float.MaxValue : duration * loops;
			complete = t >= total;
			if (complete) t = total;
			int loop = duration <= 0 ? 0 : (int)(t / duration);
			float f = duration <= 0 ? 1f : (t - loop * duration) / duration;
			if (complete && loops > 0) { loop = loops - 1; f = 1f; }
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
			Apply(EaseValue(ease, f));
			if (onUpdate != null) onUpdate();
			if (!complete) return !killed;
			if (onComplete != null) onComplete();
			killed = true;
			DOTween.active.Remove(this);
			return false;
		}

		internal static float EaseValue(Ease e, float t)
		{
			const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
				case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case Ease.InOutExpo: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
				case Ease.InBack: return c3 * t * t * t - c1 * t * t;
				case Ease.OutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
				case Ease.InOutBack: return t < 0.5f ? Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f : (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
				default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default ease
			}
		}
	}

	public abstract class Tweener : Tween { }

	// A tween between the start value (read when it begins) and an end value, or a custom path.
	internal sealed class ValueTweener<T> : Tweener
	{
		readonly DOGetter<T> get; readonly DOSetter<T> set; readonly T end;
		readonly Func<T, T, float, T> lerp; T start;
		public ValueTweener(DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{ this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp; }
		internal override void Begin() { start = get(); }
		internal override void Apply(float e) { set(lerp(start, end, e)); }
	}

	public static class DOTween
	{
		internal static readonly List<Tween> active = new List<Tween>();

		/// <summary>
		/// Does nothing in this stub, while DOTween's Init sets up its engine and settings and
		/// returns an object for further settings.
		/// </summary>
		public static void Init() { }

		internal static T Start<T>(T t, object target) where T : Tween
		{
			t.target = target;
			active.Add(t);
			FrameRunner.Add(t.Step);
			return t;
		}

		internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{ return Start(new ValueTweener<T>(get, set, end, duration, lerp), target); }

		internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }
		internal static Color Lerp(Color a, Color b, float t) { return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{ return Make(null, getter, setter, endValue, duration, Lerp); }
		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{ return Make(null, getter, setter, endValue, duration, Lerp); }

		// Kills the tweens whose target or id is targetOrId; answers how many.
		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (var t in active.ToArray())
			{
				if (t.target is UnityEngine.Object o && o == null) { active.Remove(t); continue; }
				if (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) { t.Kill(complete); n++; }
			}
			return n;
		}

	}
}
