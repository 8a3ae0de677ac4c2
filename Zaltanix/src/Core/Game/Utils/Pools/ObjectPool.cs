using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Game.Utils.Pools
{
    /// <summary>
    /// Reuses copies of one prefab, created under this object: Provide activates a free copy (a new
    /// one when none is free), Free deactivates it for later use. Copies are injected through the
    /// container when there is one.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        [SerializeField] private GameObject _prefab;
        [SerializeField] private int _initialSize;

        [Inject(Optional = true)] private DiContainer _container;

        private readonly Stack<GameObject> _free = new Stack<GameObject>();
        private readonly List<GameObject> _used = new List<GameObject>();
        private bool _initialized;

        public void Initialize()
        {
            if (_initialized)
                return;

            _initialized = true;
            for (var i = 0; i < _initialSize; i++)
                Free(Create());
        }

        /// <summary>
        /// Null only when the pool has no prefab.
        /// </summary>
        public GameObject Provide()
        {
            Initialize();
            if (_prefab == null)
                return null;

            var instance = _free.Count > 0 ? _free.Pop() : Create();
            _used.Add(instance);
            instance.SetActive(true);
            return instance;
        }

        public T Provide<T>() where T : Component
        {
            var instance = Provide();
            return instance != null ? instance.GetComponent<T>() : null;
        }

        public void Free(GameObject instance)
        {
            if (instance == null || _free.Contains(instance))
                return;

            _used.Remove(instance);
            instance.SetActive(false);
            _free.Push(instance);
        }

        public void FreeAll()
        {
            foreach (var instance in _used.ToArray())
                Free(instance);
        }

        private GameObject Create()
        {
            var instance = Instantiate(_prefab, transform);
            _container?.InjectGameObject(instance);
            return instance;
        }
    }
}
