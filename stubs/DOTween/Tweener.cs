// Stand-in for DOTween's DG.Tweening.Tweener (package not available here).
using System;

namespace DG.Tweening
{
    /// <summary>Tweens one value: the start value is read when the tween starts (after its delay).</summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            Target = target;
            Duration = duration;
            _startup = startup;
            TweenManager.Add(this);
        }

        protected override void Startup() => _apply = _startup();

        internal override void Render(float localTime, int loop) =>
            _apply(EaseCurves.Evaluate(Ease, Duration > 0 ? localTime / Duration : 1, Overshoot));

        internal override void Rewind()
        {
            base.Rewind();
            if (Started)
            {
                _apply(EaseCurves.Evaluate(Ease, 0, Overshoot));
            }
        }
    }
}
