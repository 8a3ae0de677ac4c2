using zaltanix.coreserver.calls.gachas;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// A chest command sent with the chest's id and the time; the answer holds the chest's prizes.
    /// </summary>
    public abstract class ChestPrizesCall : CallBase {
        public GachaPrizesModel[] prizes;

        protected ChestPrizesCall(CoreServerSettings settings, string command) {
            this.command = command;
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
