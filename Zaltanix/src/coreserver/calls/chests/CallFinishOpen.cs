using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Collects a chest whose opening time has run out.
    /// </summary>
    public class CallFinishOpen : ChestPrizesCall {
        [Inject]
        public CallFinishOpen(CoreServerSettings settings) : base(settings, "/Chests/FinishOpen") {
        }
    }
}
