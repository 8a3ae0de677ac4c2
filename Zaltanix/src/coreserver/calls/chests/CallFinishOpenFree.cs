using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Collects a free chest whose opening time has run out.
    /// </summary>
    public class CallFinishOpenFree : ChestPrizesCall {
        [Inject]
        public CallFinishOpenFree(CoreServerSettings settings) : base(settings, "/Chests/FinishOpenFree") {
        }
    }
}
