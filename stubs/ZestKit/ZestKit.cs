// Stand-in for Prime31 ZestKit (Prime31.ZestKit): the Transform tweens src/ uses
// (ZKpositionTo, ZKlocalScaleTo) with setEaseType, setCompletionHandler and start. A tween does
// nothing until start(); it then moves over the engine's frames (SdkSupport.FrameRunner) and
// calls its completion handler at the end. Stops silently if its Transform is destroyed.
using System;
using SdkSupport;
using UnityEngine;

namespace Prime31.ZestKit
{
	/// <summary>
	/// Only four ease types exist in this stub; ZestKit's EaseType has many more.
	/// </summary>
	public enum EaseType { Linear, QuadIn, QuadOut, QuadInOut }

	public interface ITween<T> where T : struct
	{
		ITween<T> setEaseType(EaseType easeType);
		ITween<T> setCompletionHandler(Action<ITween<T>> completionHandler);
		void start();
		void stop(bool bringToCompletion = false);
	}

	internal sealed class TransformVector3Tween : ITween<Vector3>
	{
		readonly Transform target; readonly Func<Vector3> get; readonly Action<Vector3> set;
		readonly Vector3 to; readonly float duration;
		EaseType ease = EaseType.QuadOut; float delay, elapsed; Vector3 from;
		Action<ITween<Vector3>> done; bool running, begun;

		public TransformVector3Tween(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
		{ this.target = target; this.get = get; this.set = set; this.to = to; this.duration = duration; }

		public ITween<Vector3> setEaseType(EaseType easeType) { ease = easeType; return this; }
		public ITween<Vector3> setCompletionHandler(Action<ITween<Vector3>> completionHandler) { done = completionHandler; return this; }

		public void start()
		{
			if (running) return;
			running = true; begun = false; elapsed = 0f;
			FrameRunner.Add(Step);
		}

		public void stop(bool bringToCompletion = false)
		{
			if (!running) return;
			running = false;
			if (bringToCompletion && target != null) { set(to); if (done != null) done(this); }
		}

		bool Step()
		{
			if (!running) return false;
			if (target == null) { running = false; return false; }
			elapsed += Time.deltaTime;
			if (elapsed < delay) return true;
			if (!begun) { begun = true; from = get(); }
			float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
			float e = ease == EaseType.Linear ? t : ease == EaseType.QuadIn ? t * t : ease == EaseType.QuadOut ? t * (2f - t)
				: t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			set(from + (to - from) * e);
			if (t < 1f) return true;
			running = false;
			if (done != null) done(this);
			return false;
		}
	}

	public static class TransformExtensions
	{
		public static ITween<Vector3> ZKpositionTo(this Transform self, Vector3 to, float duration = 0.3f)
		{ return new TransformVector3Tween(self, () => self.position, v => self.position = v, to, duration); }

		public static ITween<Vector3> ZKlocalScaleTo(this Transform self, Vector3 to, float duration = 0.3f)
		{ return new TransformVector3Tween(self, () => self.localScale, v => self.localScale = v, to, duration); }
	}
}
