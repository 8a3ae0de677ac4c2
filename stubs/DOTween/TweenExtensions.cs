// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions and TweenExtensions (package not available here).
namespace DG.Tweening
{
    /// <summary>Settings and control of tweens; like DOTween, a null tween is ignored.</summary>
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            if (tween != null)
            {
                tween.Ease = ease;
            }

            return tween;
        }

        /// <summary>overshoot: Back's overshoot, or the number of flashes of the Flash eases.</summary>
        public static T SetEase<T>(this T tween, Ease ease, float overshoot, float period) where T : Tween
        {
            if (tween != null)
            {
                tween.Ease = ease;
                tween.Overshoot = overshoot;
            }

            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            if (tween != null && !tween.Started)
            {
                tween.Delay = delay;
            }

            return tween;
        }

        /// <summary>loops = -1: forever.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (tween != null && !tween.Started)
            {
                tween.Loops = loops;
                tween.LoopType = loopType;
            }

            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            if (tween != null)
            {
                tween.OnCompleteCallback = action;
            }

            return tween;
        }

        public static Sequence Append(this Sequence sequence, Tween tween) => sequence?.Add(sequence.Duration, tween, null);

        public static Sequence Insert(this Sequence sequence, float atPosition, Tween tween) => sequence?.Add(atPosition, tween, null);

        public static Sequence AppendInterval(this Sequence sequence, float interval) => sequence?.AppendInterval(interval);

        public static Sequence AppendCallback(this Sequence sequence, TweenCallback callback) =>
            sequence?.Add(sequence.Duration, null, callback);

        public static Sequence InsertCallback(this Sequence sequence, float atPosition, TweenCallback callback) =>
            sequence?.Add(atPosition, null, callback);

        /// <summary>Tweens play from the moment they are made (DOTween's autoplay), so this only returns it.</summary>
        public static T Play<T>(this T tween) where T : Tween => tween;

        /// <summary>complete: first jump to the end (firing its callbacks).</summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween == null || !tween.Active || tween.Parent != null)
            {
                return;
            }

            if (complete)
            {
                tween.Complete();
            }

            tween.Kill();
        }

        public static void Complete(this Tween tween) => tween?.Complete();

        /// <summary>False for a killed tween (a completed one is killed at once), as in DOTween.</summary>
        public static bool IsComplete(this Tween tween) => tween != null && tween.Active && tween.Completed;
    }
}
