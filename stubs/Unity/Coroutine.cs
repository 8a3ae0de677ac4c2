// Stand-in for Unity's UnityEngine.Coroutine and its yield instructions (engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running routine: a stack of enumerators (a yielded IEnumerator runs nested) and what the
    /// top one waits for: the next frame, a time, the end of the frame, or another coroutine.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly string MethodName;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool Done;
        internal double ResumeAt;
        internal int MinFrame;
        internal bool WaitsEndOfFrame;
        internal Coroutine WaitsFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame) =>
            !Done && WaitsEndOfFrame == endOfFrame && (WaitsFor == null || WaitsFor.Done) && Time.frameCount >= MinFrame && Time.Now + 1e-6 >= ResumeAt;

        internal void Advance()
        {
            WaitsEndOfFrame = false;
            WaitsFor = null;
            ResumeAt = 0;
            while (!Done)
            {
                var top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch
                {
                    Done = true;
                    throw;
                }
                if (!more)
                {
                    _stack.Pop();
                    Done = _stack.Count == 0;
                    continue;
                }
                // Anything but a nested routine waits at least for the next frame (null included).
                MinFrame = Time.frameCount + 1;
                switch (top.Current)
                {
                    case IEnumerator nested: _stack.Push(nested); continue;
                    case WaitForSeconds w: ResumeAt = Time.Now + w.Seconds; break;
                    case WaitForEndOfFrame _:
                        WaitsEndOfFrame = true;
                        if (EngineLoop.InFrame) MinFrame--;
                        break;
                    case Coroutine c: WaitsFor = c; break;
                }
                return;
            }
        }
    }
}
