using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// Keeps one pool of views per type name: Show takes a free view of that type (or instantiates
    /// and injects its prefab) and shows the model on it; FreeView hides it and returns it.
    /// </summary>
    public class PooledByTypeController : MonoBehaviour
    {
        [Serializable]
        public struct PrefabEntry
        {
            public string Type;
            public GameObject Prefab;
        }

        [SerializeField] private PrefabEntry[] _prefabs;
        [Inject] private DiContainer _container;

        private readonly Dictionary<string, Stack<IView>> _freeViews = new Dictionary<string, Stack<IView>>();
        private readonly Dictionary<IView, string> _viewTypes = new Dictionary<IView, string>();

        public IView Show(string type, object model)
        {
            IView view;
            if (_freeViews.TryGetValue(type, out var free) && free.Count > 0)
            {
                view = free.Pop();
            }
            else
            {
                var prefab = Array.Find(_prefabs, entry => entry.Type == type).Prefab;
                // A type with no prefab gives no view.
                if (prefab == null) return null;

                view = _container.InstantiatePrefab(prefab, transform).GetComponent<IView>();
                _viewTypes[view] = type;
            }

            view.GameObject.SetActive(true);
            view.UpdateView(model);
            return view;
        }

        public void FreeView(IView view)
        {
            // Menus free every slot they hold, and may free them again when hidden twice.
            if (view == null) return;

            var type = _viewTypes[view];
            if (!_freeViews.TryGetValue(type, out var free)) _freeViews[type] = free = new Stack<IView>();
            if (free.Contains(view)) return;

            view.GameObject.SetActive(false);
            view.GameObject.transform.SetParent(transform);
            free.Push(view);
        }
    }
}
