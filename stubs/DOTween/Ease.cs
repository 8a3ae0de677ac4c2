// Stand-in for DOTween's DG.Tweening.Ease (package not available here).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InBack,
        OutBack,
        InOutBack,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash
    }

    /// <summary>The easing curves: progress 0..1 in, eased progress out (Back overshoots).</summary>
    internal static class EaseCurves
    {
        public static float Evaluate(Ease ease, float t, float overshoot)
        {
            const float halfPi = MathF.PI / 2;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * halfPi);
                case Ease.OutSine: return MathF.Sin(t * halfPi);
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * ((overshoot + 1) * t - overshoot);
                case Ease.OutBack: return 1 - Evaluate(Ease.InBack, 1 - t, overshoot);
                case Ease.InOutBack:
                    return t < 0.5f ? Evaluate(Ease.InBack, 2 * t, overshoot * 1.525f) / 2
                        : 1 - Evaluate(Ease.InBack, 2 - 2 * t, overshoot * 1.525f) / 2;
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    return Flash(ease, t, overshoot);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>
        /// overshoot = number of flashes: it goes to the end value and back that many times, so
        /// an even count ends on the start value and an odd one on the end value.
        /// </summary>
        private static float Flash(Ease ease, float t, float overshoot)
        {
            int flashes = Math.Max(1, (int)MathF.Round(overshoot));
            int step = Math.Min((int)(t * flashes), flashes - 1);
            float local = t * flashes - step;
            float shaped = ease == Ease.InFlash ? Evaluate(Ease.InQuad, local, 0)
                : ease == Ease.OutFlash ? Evaluate(Ease.OutQuad, local, 0)
                : ease == Ease.InOutFlash ? Evaluate(Ease.InOutQuad, local, 0) : local;
            return step % 2 == 0 ? shaped : 1 - shaped;
        }
    }
}
