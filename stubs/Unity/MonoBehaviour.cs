// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are
    /// found by name on the script, private ones included, and called by the EngineLoop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        internal void Call(string message) => Messages.Send(this, message);

        /// <summary>Runs the routine to its first yield now; returns null on an inactive object, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = null;
            for (var t = GetType(); m == null && t != null; t = t.BaseType)
            {
                m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (m == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started: no such method on {GetType().Name}");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null), methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            EngineLoop.Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(c => c.Owner == this && c.MethodName == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(c => c.Owner == this);
    }
}
