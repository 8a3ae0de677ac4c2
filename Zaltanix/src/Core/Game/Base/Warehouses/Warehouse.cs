using System.Collections;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    /// <summary>
    /// New objects wait in a pending set so a pass can register while others walk the warehouse;
    /// ResolvePending moves them in. A later Register of the same id replaces the earlier object.
    /// </summary>
    public class Warehouse<T> : IWarehouse<T> where T : class
    {
        private readonly Dictionary<string, T> _items = new Dictionary<string, T>();
        private readonly Dictionary<string, T> _pending = new Dictionary<string, T>();

        public T Find(string id)
        {
            T item;
            if (id != null && (_items.TryGetValue(id, out item) || _pending.TryGetValue(id, out item)))
            {
                return item;
            }
            return null;
        }

        public void Register(string id, T item)
        {
            _pending[id] = item;
        }

        public void Unregister(string id)
        {
            _items.Remove(id);
            _pending.Remove(id);
        }

        public void ResolvePending()
        {
            foreach (KeyValuePair<string, T> pair in _pending)
            {
                _items[pair.Key] = pair.Value;
            }
            _pending.Clear();
        }

        public void Clear()
        {
            _items.Clear();
            _pending.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
