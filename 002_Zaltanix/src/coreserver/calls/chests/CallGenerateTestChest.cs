using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Debug request: the server gives the session's player a new chest.
    /// </summary>
    public class CallGenerateTestChest : CallBase {
        [Inject]
        public CallGenerateTestChest(CoreServerSettings settings) {
            command = "/Chests/GenerateTest";
            AddParameter("session", settings.session);
        }
    }
}
