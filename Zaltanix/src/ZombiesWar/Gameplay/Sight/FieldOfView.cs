using System.Collections.Generic;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Sight
{
    /// <summary>
    /// The living characters within Radius of this object and within Angle around its forward,
    /// refreshed on each Tick.
    /// </summary>
    public class FieldOfView : MonoBehaviour, ITickable
    {
        [Inject] private BattleController _battleController;

        private readonly List<CharacterGameplayController> _entities = new List<CharacterGameplayController>();

        public float Radius { get; set; }
        public float Angle { get; set; }
        public IEnumerable<CharacterGameplayController> Entities => _entities;

        public void Tick(double networkTime, float deltaTime)
        {
            _entities.Clear();
            foreach (var character in _battleController.Characters)
            {
                if (character.Model == null || character.Model.IsDead)
                    continue;

                if (IsInSight(transform, character.transform.position, Radius, Angle))
                    _entities.Add(character);
            }
        }

        /// <summary>
        /// Distance is measured centre to centre; an angle of 360 sees all around.
        /// </summary>
        public static bool IsInSight(Transform eye, Vector3 point, float radius, float angle)
        {
            var offset = point - eye.position;
            if (offset.magnitude > radius)
                return false;

            return angle >= 360 || offset == Vector3.zero || Vector3.Angle(eye.forward, offset) <= angle / 2;
        }

        public void Dispose()
        {
            _entities.Clear();
        }
    }
}
