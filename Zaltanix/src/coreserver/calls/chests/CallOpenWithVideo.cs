using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Ends an opening early for a watched video.
    /// </summary>
    public class CallOpenWithVideo : ChestPrizesCall {
        [Inject]
        public CallOpenWithVideo(CoreServerSettings settings) : base(settings, "/Chests/OpenWithVideo") {
        }
    }
}
