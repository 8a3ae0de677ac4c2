// Stand-in for DOTween's internal tween manager (package not available here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Runs the root tweens on the engine clock (EngineLoop.LateTick). Tweens made during a tick
    /// start on the next one; completed tweens and tweens of destroyed targets are killed;
    /// EngineLoop.Reset drops them all.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static bool _hooked;

        public static void Add(Tween tween)
        {
            if (!_hooked)
            {
                _hooked = true;
                EngineLoop.LateTick += Tick;
                EngineLoop.OnReset += Reset;
            }

            Tweens.Add(tween);
        }

        public static void Remove(Tween tween) => Tweens.Remove(tween);

        public static List<Tween> WithTarget(object target) => Tweens.Where(t => t.Active && Equals(t.Target, target)).ToList();

        private static void Tick(float deltaTime)
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (!tween.Active || tween.Parent != null)
                {
                    continue;
                }

                // Safe mode: a tween whose target was destroyed is killed silently.
                if (tween.Target is Object target && target == null)
                {
                    tween.Kill();
                    continue;
                }

                tween.Elapsed += deltaTime;
                if (tween.Goto(tween.Elapsed, false))
                {
                    tween.Kill();
                }
            }
        }

        private static void Reset()
        {
            Tweens.Clear();
            EngineLoop.LateTick -= Tick;
            EngineLoop.OnReset -= Reset;
            _hooked = false;
        }
    }
}
