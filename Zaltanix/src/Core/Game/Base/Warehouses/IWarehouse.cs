using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    /// <summary>
    /// Runtime objects kept by id. Registered objects can be found at once but are enumerated
    /// only after ResolvePending.
    /// </summary>
    public interface IWarehouse<T> : IEnumerable<T> where T : class
    {
        T Find(string id);
        void Register(string id, T item);
        void Unregister(string id);
        void ResolvePending();
    }
}
