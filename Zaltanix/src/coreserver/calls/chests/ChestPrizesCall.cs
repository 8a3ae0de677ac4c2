using zaltanix.coreserver.calls.gachas;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// A chest command sent with the chest's id and the time; the answer holds the chest's prizes,
    /// and the player's resources and chests as the command left them.
    /// </summary>
    public abstract class ChestPrizesCall : CallBase {
        public GachaPrizesModel[] prizes;

        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;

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
