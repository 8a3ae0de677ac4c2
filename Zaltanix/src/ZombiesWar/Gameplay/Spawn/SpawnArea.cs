using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Spawn
{
    /// <summary>
    /// The ground where cards may be dropped, seen through RaycastCamera. Disabled, it is hidden and
    /// takes no drops.
    /// </summary>
    public class SpawnArea : MonoBehaviour, ITickable
    {
        public Camera RaycastCamera { get; set; }

        public void Enable()
        {
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The area has no state that changes with time; drops are placed by whoever plays the card.
        /// </summary>
        public void Tick(double networkTime, float deltaTime)
        {
        }
    }
}
