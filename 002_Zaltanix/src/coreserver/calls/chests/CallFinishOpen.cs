using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Collects a chest whose opening time has run out; the answer holds its prizes.
    /// </summary>
    public class CallFinishOpen : CallBase {
        public GachaPrizesModel[] prizes;

        [Inject]
        public CallFinishOpen(CoreServerSettings settings) {
            command = "/Chests/FinishOpen";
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
