using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.ZombiesWar.Server {
    /// <summary>
    /// Raises one of the player's characters a level; the server charges the gold and answers the
    /// new level and the gold left.
    /// </summary>
    public class CallCharacterLevelUp : CallBase {
        public int level;
        public int gold;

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
