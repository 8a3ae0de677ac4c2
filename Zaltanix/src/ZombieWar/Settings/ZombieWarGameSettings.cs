using UnityEngine;
using zaltanix.corebase;

namespace Zaltanix.ZombieWar.Settings
{
    /// <summary>
    /// Zombie War's settings asset. Clients only play together when their protocol versions match.
    /// </summary>
    [CreateAssetMenu(fileName = "ZombieWarGameSettings", menuName = "Settings/Zombie War Game Settings")]
    public class ZombieWarGameSettings : GameSettings
    {
        public string NETWORK_PROTOCOL_VERSION = "1";
    }
}
