using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// MonoBehaviour that draws one model of type T; UpdateView hands the model to Show.
    /// </summary>
    public abstract class View<T> : MonoBehaviour, IView
    {
        public GameObject GameObject => gameObject;

        public void UpdateView(object model)
        {
            Show((T)model);
        }

        protected abstract void Show(T model);
    }
}
