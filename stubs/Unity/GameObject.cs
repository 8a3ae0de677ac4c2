// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            EngineLoop.Objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        /// <summary>An unregistered copy with no components but the transform, for Instantiate.</summary>
        internal GameObject(GameObject source, bool active)
        {
            name = source.name;
            tag = source.tag;
            _activeSelf = active;
            Attach(source.transform is RectTransform ? new RectTransform() : new Transform());
        }

        public Transform transform => (Transform)Components[0];
        /// <summary>
        /// Any string is taken as a tag here, while Unity throws a UnityException when the tag is
        /// not defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Runs Awake/OnEnable or OnDisable through the subtree whose activity changes.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) EngineLoop.ActivationChanged(this, !was);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            if (component is MonoBehaviour b) EngineLoop.Behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the [RequireComponent] types first; Awake and OnEnable run at once on an active object.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return type == typeof(RectTransform) ? MakeRectTransform() : transform;
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only m_Type0 of each RequireComponent is added here, while Unity also adds
                // m_Type1 and m_Type2 when they are set.
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour mb && activeInHierarchy) EngineLoop.Wake(mb);
            return component;
        }

        private RectTransform MakeRectTransform()
        {
            if (transform is RectTransform existing) return existing;
            var old = transform;
            var rect = new RectTransform { gameObject = this };
            rect.CopyFrom(old);
            Components[0] = rect;
            old.Destroyed = true;
            return rect;
        }

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.Destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => Components.Where(c => !c.Destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => Components.Where(c => !c.Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();

        private T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.Children.ToArray())
            {
                foreach (var g in child.gameObject.Subtree()) yield return g;
            }
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name) => EngineLoop.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
}
