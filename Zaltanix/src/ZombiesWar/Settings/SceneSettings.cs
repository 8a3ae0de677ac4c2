using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using PlayerSettings = Zaltanix.ZombiesWar.Settings.Battle.SceneSettings.PlayerSettings;

namespace Zaltanix.ZombiesWar.Settings
{
    /// <summary>
    /// The battle scene's layout: one side per player, the plane spells target and the light rig.
    /// </summary>
    public class SceneSettings : MonoBehaviour
    {
        public PlayerSettings PlayerA;
        public PlayerSettings PlayerB;
        public SpawnArea ScenePlane;
        public Transform LightContainer;
    }
}
