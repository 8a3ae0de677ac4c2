using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Starts the timed opening of a chest.
    /// </summary>
    public class CallStartOpen : CallBase {
        [Inject]
        public CallStartOpen(CoreServerSettings settings) {
            command = "/Chests/StartOpen";
            AddParameter("session", settings.session);
        }

        public string Id {
            set { AddParameter("id", value); }
        }

        public int Time {
            set { AddParameter("time", value); }
        }
    }
}
