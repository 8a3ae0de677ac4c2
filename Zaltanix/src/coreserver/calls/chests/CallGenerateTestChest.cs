using Zenject;
using zaltanix.corebase;
using zaltanix.corebase.user;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Debug request: the server gives the session's player a new chest.
    /// </summary>
    public class CallGenerateTestChest : CallBase {
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        public CallGenerateTestChest(CoreServerSettings settings) {
            command = "/Chests/GenerateTest";
            AddParameter("session", settings.session);
        }
    }
}
