// Stand-in for DOTween's shortcut and settings extensions (DG.Tweening.ShortcutExtensions,
// DOTweenModuleUI, TweenSettingsExtensions): the DO* calls src/ makes on Transform,
// RectTransform, Image, Graphic and CanvasGroup, and the chained settings. Tweens are targeted at
// the component they were started from, so DOKill on that component finds them.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener Pos(Transform t, Vector3 end, float d, bool local, int axis)
		{
			return DOTween.Make(t, () => local ? t.localPosition : t.position, v =>
			{
				var cur = local ? t.localPosition : t.position;
				if (axis == 0) v = new Vector3(v.x, cur.y, cur.z);
				else if (axis == 1) v = new Vector3(cur.x, v.y, cur.z);
				if (local) t.localPosition = v; else t.position = v;
			}, end, d, DOTween.Lerp);
		}

		/// <summary>
		/// In these moves snapping is ignored, while in DOTween true rounds every value to whole
		/// numbers.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Pos(t, endValue, duration, false, -1); }
		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) { return Pos(t, new Vector3(endValue, 0, 0), duration, false, 0); }
		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) { return Pos(t, new Vector3(0, endValue, 0), duration, false, 1); }
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Pos(t, endValue, duration, true, -1); }
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) { return Pos(t, new Vector3(endValue, 0, 0), duration, true, 0); }
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) { return Pos(t, new Vector3(0, endValue, 0), duration, true, 1); }

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{ return DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, DOTween.Lerp); }
		public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

		// Jumps numJumps times (jumpPower high) while moving to endValue.
		public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			// DOTween's DOJump returns a Sequence of separate rise and fall tweens, but this one
			// is a single linear tween that adds a sine arc to y, and snapping is ignored.
			var tw = DOTween.Make(t, () => t.position, v => t.position = v, endValue, duration, (a, b, e) =>
			{
				var p = DOTween.Lerp(a, b, e);
				p.y += jumpPower * Mathf.Abs(Mathf.Sin(Mathf.PI * numJumps * e));
				return p;
			});
			tw.ease = Ease.Linear;
			return tw;
		}

		// Shakes the scale around its start value with a fading strength and ends on the start value.
		public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			// randomness is ignored: each axis gets the same sine offset, so the shake repeats
			// exactly, unlike DOTween's random shake directions.
			var tw = DOTween.Make(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration, (a, b, e) =>
				e >= 1f ? a : a + Vector3.one * (strength * (fadeOut ? 1f - e : 1f) * Mathf.Sin(e * vibrato * 2f * Mathf.PI)));
			tw.ease = Ease.Linear;
			return tw;
		}

		public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
		{ return DOTween.Make(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), endValue, duration, DOTween.Lerp); }
		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
		{ return DOTween.Make(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), endValue, duration, DOTween.Lerp); }

		public static Tweener DOColor(this Graphic g, Color endValue, float duration)
		{ return DOTween.Make(g, () => g.color, v => g.color = v, endValue, duration, DOTween.Lerp); }
		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{ return DOTween.Make(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue, duration, DOTween.Lerp); }
		public static Tweener DOFillAmount(this Image i, float endValue, float duration)
		{ return DOTween.Make(i, () => i.fillAmount, v => i.fillAmount = v, Mathf.Clamp01(endValue), duration, DOTween.Lerp); }
		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
		{ return DOTween.Make(g, () => g.alpha, v => g.alpha = v, endValue, duration, DOTween.Lerp); }

		// Kills this component's tweens (completing them first when asked); answers how many.
		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
	}
}
