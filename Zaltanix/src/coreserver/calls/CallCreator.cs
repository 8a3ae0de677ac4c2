using Zenject;

namespace zaltanix.coreserver.calls {
    /// <summary>
    /// Zenject factory of one call type; each call class declares its own as Factory.
    /// </summary>
    public class CallCreator<T> : Factory<T> where T : CallBase {
    }
}
