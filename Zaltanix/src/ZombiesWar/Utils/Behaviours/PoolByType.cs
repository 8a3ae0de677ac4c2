/*
 * Hands out objects from named pools and remembers which pool each instance came from. This lets
 * Free and Dispose return an instance without the caller naming its type.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils.Pools;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    /// <summary>
    /// One object pool per type name (character template, effect...).
    /// </summary>
    public class PoolByType : MonoBehaviour
    {
        [Serializable]
        public struct Entry
        {
            public string Type;
            public ObjectPool Pool;
        }

        [SerializeField] private Entry[] _pools;

        private readonly Dictionary<GameObject, ObjectPool> _owners = new Dictionary<GameObject, ObjectPool>();

        public void Initialize()
        {
            foreach (var entry in _pools)
                entry.Pool.Initialize();
        }

        /// <summary>
        /// Null for a type with no pool.
        /// </summary>
        public GameObject Provide(string type)
        {
            // Array.Find returns a default Entry when no type matches, and its Pool is null. For
            // duplicate types, the first entry wins.
            var pool = Array.Find(_pools, entry => entry.Type == type).Pool;
            var instance = pool != null ? pool.Provide() : null;
            if (instance != null)
                _owners[instance] = pool;
            return instance;
        }

        public void Free(GameObject instance)
        {
            // Instances not provided here, or already freed, are ignored. Removing an instance
            // before freeing it keeps a second Free from returning it twice.
            if (instance != null && _owners.Remove(instance, out var pool))
                pool.Free(instance);
        }

        /// <summary>
        /// Returns every provided object to its pool.
        /// </summary>
        public void Dispose()
        {
            // Iterates over a copy because Free removes entries from the dictionary being walked.
            foreach (var pair in new List<KeyValuePair<GameObject, ObjectPool>>(_owners))
                Free(pair.Key);
        }
    }
}
