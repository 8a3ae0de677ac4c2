using Zenject;

namespace zaltanix.coreserver.calls {
    /// <summary>
    /// Makes calls through the container, so their injected constructor and members are filled.
    /// </summary>
    public class CallFactory {
        [Inject]
        DiContainer _container;

        public T Create<T>() where T : CallBase {
            return _container.Instantiate<T>();
        }
    }
}
