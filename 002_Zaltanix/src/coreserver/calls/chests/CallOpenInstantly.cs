using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Opens a chest not yet opening, paying premium for its whole open time; the answer holds its prizes.
    /// </summary>
    public class CallOpenInstantly : CallBase {
        public GachaPrizesModel[] prizes;

        [Inject]
        public CallOpenInstantly(CoreServerSettings settings) {
            command = "/Chests/OpenInstantly";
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
