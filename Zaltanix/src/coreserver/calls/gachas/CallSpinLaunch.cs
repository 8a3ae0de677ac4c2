using Zenject;
using zaltanix.corebase;
using zaltanix.corebase.user;

namespace zaltanix.coreserver.calls.gachas {
    /// <summary>
    /// Launches a gacha spin; the server charges its price and answers the prizes,
    /// the player's resources and characters.
    /// </summary>
    public class CallSpinLaunch : CallBase {
        public GachaPrizesModel[] prizes;

        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        public CallSpinLaunch(CoreServerSettings settings) {
            command = "/Gacha/Spin";
            AddParameter("session", settings.session);
        }

        public string spin {
            set { AddParameter("spin", value); }
        }
    }
}
