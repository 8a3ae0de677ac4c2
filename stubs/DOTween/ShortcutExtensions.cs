// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (+ the UI module's; package not available here).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tweens of component values; the component is the tween's target (DOKill/DOComplete).</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            FloatTween(target, duration, () => target.alpha, v => target.alpha = v, endValue);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            FloatTween(target, duration, () => target.color.a, v =>
            {
                var color = target.color;
                color.a = v;
                target.color = color;
            }, endValue);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var s = target.color;
                return e => target.color = new Color(s.r + (endValue.r - s.r) * e, s.g + (endValue.g - s.g) * e,
                    s.b + (endValue.b - s.b) * e, s.a + (endValue.a - s.a) * e);
            });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            FloatTween(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            FloatTween(target, duration, () => target.position.x, v =>
            {
                var p = target.position;
                p.x = v;
                target.position = p;
            }, endValue);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var s = target.position;
                return e => target.position = s + (endValue - s) * e;
            });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var s = target.localPosition;
                return e => target.localPosition = s + (endValue - s) * e;
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var s = target.localScale;
                return e => target.localScale = s + (endValue - s) * e;
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            FloatTween(target, duration, () => target.anchoredPosition.x, v =>
            {
                var p = target.anchoredPosition;
                p.x = v;
                target.anchoredPosition = p;
            }, endValue);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            FloatTween(target, duration, () => target.anchoredPosition.y, v =>
            {
                var p = target.anchoredPosition;
                p.y = v;
                target.anchoredPosition = p;
            }, endValue);

        /// <summary>Moves to endValue while hopping numJumps times jumpPower high.</summary>
        public static Tweener DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps,
            float duration) =>
            new Tweener(target, duration, () =>
            {
                var s = target.anchoredPosition;
                return e =>
                {
                    float hop = e * Math.Max(1, numJumps) % 1;
                    target.anchoredPosition = s + (endValue - s) * e + new Vector2(0, jumpPower * 4 * hop * (1 - hop));
                };
            });

        /// <summary>Shakes the camera around its position and puts it back at the end.</summary>
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10,
            bool fadeOut = true) =>
            new Tweener(target, duration, () =>
            {
                var s = target.transform.localPosition;
                // Shakes along the fixed direction (1, 0.7, 0) with a sine wave, so every run is
                // the same, unlike DOTween, whose shakes pick random directions.
                return e => target.transform.localPosition = s + new Vector3(1, 0.7f, 0) * (strength * Shake(e, vibrato, fadeOut));
            }).SetEase(Ease.Linear);

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            new Tweener(target, duration, () =>
            {
                var s = target.localEulerAngles;
                // The randomness argument is ignored in this stub: each axis moves on the same
                // sine scaled by strength, unlike DOTween, which uses it to vary the shake
                // direction.
                return e => target.localEulerAngles = s + strength * Shake(e, vibrato, fadeOut);
            }).SetEase(Ease.Linear);

        /// <summary>Kills the target's tweens; complete: first jump them to their end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = TweenManager.WithTarget(target);
            tweens.ForEach(t => t.Kill(complete));
            return tweens.Count;
        }

        public static int DOComplete(this Component target)
        {
            var tweens = TweenManager.WithTarget(target);
            tweens.ForEach(t => t.Complete());
            return tweens.Count;
        }

        private static Tweener FloatTween(object target, float duration, Func<float> get, Action<float> set, float endValue) =>
            new Tweener(target, duration, () =>
            {
                float start = get();
                return e => set(start + (endValue - start) * e);
            });

        private static float Shake(float progress, int vibrato, bool fadeOut) =>
            progress >= 1 ? 0 : MathF.Sin(progress * vibrato * 2 * MathF.PI) * (fadeOut ? 1 - progress : 1);
    }
}
