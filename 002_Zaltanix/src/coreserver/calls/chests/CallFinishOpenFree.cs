using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Collects a free chest whose opening time has run out; the answer holds its prizes.
    /// </summary>
    public class CallFinishOpenFree : CallBase {
        public GachaPrizesModel[] prizes;

        [Inject]
        public CallFinishOpenFree(CoreServerSettings settings) {
            command = "/Chests/FinishOpenFree";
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
