using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Ends an opening early, paying premium for the time left.
    /// </summary>
    public class CallFinishOpenInstantly : ChestPrizesCall {
        [Inject]
        public CallFinishOpenInstantly(CoreServerSettings settings) : base(settings, "/Chests/FinishOpenInstantly") {
        }
    }
}
