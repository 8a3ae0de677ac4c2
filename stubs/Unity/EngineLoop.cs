// Stand-in for the Unity engine's player loop (engine not available here): the one call that
// advances the engine by a frame of a given length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> PendingDestroy = new List<Object>();
        internal static bool InFrame;

        /// <summary>Raised each frame after the coroutines, before LateUpdate; tweens run here.</summary>
        public static event Action<float> LateTick;

        /// <summary>Raised by Reset once the objects are gone and the clock is zero.</summary>
        public static event Action OnReset;

        /// <summary>
        /// One frame: time, then Start of behaviours not yet started, Update, coroutines, LateTick,
        /// LateUpdate, deferred destroys, then the coroutines that wait for the end of the frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            // No FixedUpdate or physics step runs here, while Unity calls FixedUpdate on its own
            // fixed timestep ahead of Update.
            Time.deltaTime = deltaTime;
            Time.Now += deltaTime;
            Time.frameCount++;
            InFrame = true;
            try
            {
                var behaviours = Behaviours.ToArray();
                foreach (var b in behaviours)
                {
                    if (!b.Destroyed && !b.Started && b.Awoken && b.isActiveAndEnabled)
                    {
                        b.Started = true;
                        b.Call("Start");
                    }
                }
                Run(behaviours, "Update");
                RunCoroutines(false);
                LateTick?.Invoke(deltaTime);
                Run(behaviours, "LateUpdate");
                FlushDestroys();
                // Unity resumes end-of-frame waits after cameras and GUI have rendered; with
                // nothing rendered here they follow LateUpdate and the destroys.
                RunCoroutines(true);
                FlushDestroys();
            }
            finally
            {
                InFrame = false;
            }
        }

        private static void Run(MonoBehaviour[] behaviours, string message)
        {
            foreach (var b in behaviours)
            {
                if (!b.Destroyed && b.Started && b.isActiveAndEnabled) b.Call(message);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.Where(c => c.Ready(endOfFrame)).ToArray())
            {
                if (c.Ready(endOfFrame)) c.Advance();
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in Coroutines.Where(c => match(c))) c.Done = true;
            Coroutines.RemoveAll(c => c.Done);
        }

        /// <summary>Destroys every object, zeroes the clock, clears PlayerPrefs, registered resources and fog.</summary>
        public static void Reset()
        {
            foreach (var root in Objects.Where(g => g.transform.parent == null).ToArray())
            {
                try
                {
                    DestroyNow(root);
                }
                catch (Exception e)
                {
                    Debug.LogError($"While resetting, destroying {root.name} threw: {e}");
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            Time.Now = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
            RenderSettings.fog = false;
            Resources.Clear();
            OnReset?.Invoke();
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.Awoken)
            {
                b.Awoken = true;
                b.Call("Awake");
            }
            if (b.enabled && !b.Destroyed && b.gameObject.activeInHierarchy) b.Call("OnEnable");
        }

        /// <summary>Awake/OnEnable or OnDisable down the subtree, skipping children inactive by themselves.</summary>
        internal static void ActivationChanged(GameObject g, bool active)
        {
            foreach (var b in g.Components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.Destroyed) continue;
                if (active)
                {
                    Wake(b);
                }
                else
                {
                    StopCoroutines(c => c.Owner == b);
                    if (b.Awoken && b.enabled) b.Call("OnDisable");
                }
            }
            foreach (var child in g.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
        }

        private static void FlushDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                var obj = PendingDestroy[0];
                PendingDestroy.RemoveAt(0);
                if (obj != null) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (var g in go.Subtree().ToArray())
                    {
                        bool active = g.activeInHierarchy;
                        foreach (var c in g.Components.ToArray()) DestroyComponent(c, active);
                        g.Destroyed = true;
                        Objects.Remove(g);
                    }
                    go.transform.parent?.Children.Remove(go.transform);
                    break;
                case Transform t:
                    Debug.LogError($"Destroying the transform of {t.name} is not permitted; destroy its GameObject.");
                    break;
                case Component c:
                    DestroyComponent(c, c.gameObject.activeInHierarchy);
                    c.gameObject.Components.Remove(c);
                    break;
                default:
                    obj.Destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour b)
            {
                Behaviours.Remove(b);
                StopCoroutines(co => co.Owner == b);
                if (b.Awoken && b.enabled && active) b.Call("OnDisable");
                if (b.Awoken) b.Call("OnDestroy");
            }
            c.Destroyed = true;
        }
    }
}
