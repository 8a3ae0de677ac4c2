using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay.Spawn;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// The battle's areas once the factions exist. The local side deploys by input on its own
    /// area and spells on the whole field; the enemy's area is where the bot deploys.
    /// </summary>
    public class AreasController : MonoBehaviour
    {
        public SpawnArea EnemyArea { get; private set; }

        public void Initialize(SpawnArea playerArea, SpawnArea enemyArea, SpawnArea scenePlane)
        {
            EnemyArea = enemyArea;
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
