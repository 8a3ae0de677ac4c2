using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Ends an opening early for a watched video; the answer holds its prizes.
    /// </summary>
    public class CallOpenWithVideo : CallBase {
        public GachaPrizesModel[] prizes;

        [Inject]
        public CallOpenWithVideo(CoreServerSettings settings) {
            command = "/Chests/OpenWithVideo";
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
