// Stand-in for DOTween's DG.Tweening.Tween (package not available here).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Base of tweeners and sequences. Position based: Goto(time) puts the tween where it is
    /// `time` seconds after its start (delay included), handling loops and OnComplete.
    /// </summary>
    public abstract class Tween
    {
        internal float Delay;
        internal float Duration;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal float Overshoot = 1.70158f;
        internal TweenCallback OnCompleteCallback;
        internal object Target;
        internal Sequence Parent;
        internal bool Active = true;
        internal bool Started;
        internal bool Completed;
        internal float Elapsed;
        private int _renderedLoop;

        /// <summary>Length inside a sequence: delay plus every loop (infinite loops count once).</summary>
        internal float FullDuration => Delay + Duration * Math.Max(1, Loops);

        /// <summary>Returns true once the tween has reached its end (never for infinite loops unless finite).</summary>
        internal bool Goto(float time, bool finite)
        {
            if (time < Delay && !Started)
            {
                return false;
            }

            if (!Started)
            {
                Started = true;
                Startup();
            }

            int loops = Loops < 0 && !finite ? int.MaxValue : Math.Max(1, Loops);
            float t = Math.Max(0, time - Delay);
            int loop = 0;
            float local = Duration;
            bool done = Duration <= 0;
            if (!done)
            {
                loop = (int)Math.Min(t / Duration, int.MaxValue - 1);
                local = t - loop * Duration;
                if (loop >= loops)
                {
                    done = true;
                    loop = loops - 1;
                    local = Duration;
                }
            }

            // Loops passed over in one step are played to their end, so their callbacks fire.
            for (int passed = Math.Max(_renderedLoop, loop - 100); passed < loop; passed++)
            {
                Render(LoopType == LoopType.Yoyo && passed % 2 == 1 ? 0 : Duration, passed);
            }

            _renderedLoop = loop;
            Render(LoopType == LoopType.Yoyo && loop % 2 == 1 ? Duration - local : local, loop);
            if (done && !Completed)
            {
                Completed = true;
                OnCompleteCallback?.Invoke();
            }

            return done;
        }

        internal void Kill()
        {
            Active = false;
            TweenManager.Remove(this);
        }

        internal void Complete()
        {
            if (Active && Parent == null)
            {
                Goto(FullDuration, true);
                Kill();
            }
        }

        /// <summary>Back to the start state, for a sequence's restart loop.</summary>
        internal virtual void Rewind()
        {
            Completed = false;
            _renderedLoop = 0;
        }

        protected virtual void Startup()
        {
        }

        internal abstract void Render(float localTime, int loop);
    }
}
