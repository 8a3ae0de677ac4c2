// Stand-in for Unity's UnityEngine.Events.UnityEvent (engine not available here): listeners
// added at run time, which Instantiate does not copy.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private UnityAction _listeners;

        public void AddListener(UnityAction call) => _listeners += call;
        public void RemoveListener(UnityAction call) => _listeners -= call;
        public void RemoveAllListeners() => _listeners = null;
        /// <summary>
        /// Calls only listeners added in code; unlike Unity, no persistent listeners set in the
        /// Inspector exist or run.
        /// </summary>
        public void Invoke() => _listeners?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private UnityAction<T0> _listeners;

        public void AddListener(UnityAction<T0> call) => _listeners += call;
        public void RemoveAllListeners() => _listeners = null;
        public void Invoke(T0 arg0) => _listeners?.Invoke(arg0);
    }
}
