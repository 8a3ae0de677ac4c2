/*
 * Builds the request that starts a chest's timed opening. The constructor sets the command and
 * adds the session; the Id and Time setters then add the chest id and the time as parameters. Both
 * setters should be called before the request is sent.
 */
using Zenject;
using zaltanix.corebase;
using zaltanix.corebase.user;

namespace zaltanix.coreserver.calls.chests {
    /// <summary>
    /// Starts the timed opening of a chest.
    /// </summary>
    public class CallStartOpen : CallBase {
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        public CallStartOpen(CoreServerSettings settings) {
            command = "/Chests/StartOpen";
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
