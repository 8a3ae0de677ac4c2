// Stand-in for DOTween's DG.Tweening.Ease (package not available here).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        /// <summary>A field's default: eases as OutQuad, DOTween's default ease.</summary>
        Unset,
        Linear,
        InSine,
        InOutSine,
        InQuad,
        OutQuad,
        OutCubic,
        InBack,
        OutBack,
        OutFlash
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
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * ((overshoot + 1) * t - overshoot);
                case Ease.OutBack: return 1 - Evaluate(Ease.InBack, 1 - t, overshoot);
                case Ease.OutFlash: return OutFlash(t, overshoot);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>
        /// overshoot = number of flashes: it goes to the end value and back that many times (each
        /// way eased out), so an even count ends on the start value and an odd one on the end value.
        /// </summary>
        private static float OutFlash(float t, float overshoot)
        {
            int flashes = Math.Max(1, (int)MathF.Round(overshoot));
            int step = Math.Min((int)(t * flashes), flashes - 1);
            float local = t * flashes - step;
            float shaped = Evaluate(Ease.OutQuad, local, 0);
            return step % 2 == 0 ? shaped : 1 - shaped;
        }
    }
}
