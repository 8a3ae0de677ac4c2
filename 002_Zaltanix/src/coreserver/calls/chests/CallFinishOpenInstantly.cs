using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Ends an opening early, paying premium for the time left; the answer holds its prizes.
    /// </summary>
    public class CallFinishOpenInstantly : CallBase {
        public GachaPrizesModel[] prizes;

        [Inject]
        public CallFinishOpenInstantly(CoreServerSettings settings) {
            command = "/Chests/FinishOpenInstantly";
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
