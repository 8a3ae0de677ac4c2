/*
 * Finds every Explosion under this object, inactive ones included, initializes each of them once,
 * and then forwards each tick to all of them. Initialize must run before Tick, because _explosions
 * stays null until then.
 */
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Explosions
{
    /// <summary>
    /// Initializes and ticks the battle's explosions, which live under this object.
    /// </summary>
    public class ExplosionsController : MonoBehaviour, IInitializable, ITickable
    {
        private Explosion[] _explosions;

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            // A repeated call returns here, so no explosion is initialized twice.
            if (IsInitialized)
                return;

            _explosions = GetComponentsInChildren<Explosion>(true);
            foreach (var explosion in _explosions)
                explosion.Initialize();

            IsInitialized = true;
        }

        public void Tick(double networkTime, float deltaTime)
        {
            foreach (var explosion in _explosions)
                explosion.Tick(networkTime, deltaTime);
        }
    }
}
