using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay.Spawn;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// The battle's areas once the factions exist: where each side may deploy and the whole field.
    /// </summary>
    public class AreasController : MonoBehaviour
    {
        public SpawnArea PlayerArea { get; private set; }
        public SpawnArea EnemyArea { get; private set; }
        public SpawnArea ScenePlane { get; private set; }

        public void Initialize(SpawnArea playerArea, SpawnArea enemyArea, SpawnArea scenePlane)
        {
            PlayerArea = playerArea;
            EnemyArea = enemyArea;
            ScenePlane = scenePlane;
        }

        /// <summary>
        /// A random point of the area on the ground: the area spans its scale on X and Z around its
        /// position.
        /// </summary>
        public Vector3 RandomPoint(SpawnArea area)
        {
            var t = area.transform;
            return t.position + new Vector3(Random.Range(-0.5f, 0.5f) * t.lossyScale.x, 0, Random.Range(-0.5f, 0.5f) * t.lossyScale.z);
        }
    }
}
