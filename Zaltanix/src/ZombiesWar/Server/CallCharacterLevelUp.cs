using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.ZombiesWar.Server {
    /// <summary>
    /// Raises one of the player's characters a level; the server charges the level's resource and
    /// answers the new level and the player's resources.
    /// </summary>
    public class CallCharacterLevelUp : CallBase {
        public int level;

        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        public CallCharacterLevelUp(CoreServerSettings settings) {
            command = "/Character/LevelUp";
            AddParameter("session", settings.session);
        }

        public string characterId {
            set { AddParameter("characterId", value); }
        }
    }
}
