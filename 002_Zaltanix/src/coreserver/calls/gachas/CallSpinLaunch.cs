using Zenject;

namespace zaltanix.coreserver.calls.gachas {
    /// <summary>
    /// Launches a gacha spin; the server charges its price and answers the prizes.
    /// </summary>
    public class CallSpinLaunch : CallBase {
        public GachaPrizesModel[] prizes;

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
