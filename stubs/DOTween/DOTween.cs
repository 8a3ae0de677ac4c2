// Stand-in for DOTween's DG.Tweening.DOTween (package not available here).
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, duration, () =>
            {
                float start = getter();
                return e => setter(start + (endValue - start) * e);
            });
    }
}
