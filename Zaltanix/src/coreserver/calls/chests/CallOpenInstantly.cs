using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Opens a chest not yet opening, paying premium for its whole open time.
    /// </summary>
    public class CallOpenInstantly : ChestPrizesCall {
        [Inject]
        public CallOpenInstantly(CoreServerSettings settings) : base(settings, "/Chests/OpenInstantly") {
        }
    }
}
