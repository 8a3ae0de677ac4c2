using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// A view shown from a model whose type the caller does not know, e.g. by a pool.
    /// </summary>
    public interface IView
    {
        GameObject GameObject { get; }
        void UpdateView(object model);
    }
}
