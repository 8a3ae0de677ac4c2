using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    /// <summary>
    /// Plays the owner's attack and lands the hit on the target after _hitDelay seconds of network
    /// time (0: at once). Every client runs the same attack RPC, so each applies the hit itself.
    /// </summary>
    public class AttackPerformer : MonoBehaviour, IAttackPerformer
    {
        [SerializeField] private float _hitDelay;

        private readonly List<(CharacterGameplayController Target, float Damage, float Delay)> _pending =
            new List<(CharacterGameplayController, float, float)>();

        public CharacterGameplayController Owner { get; set; }

        public void PerformAttack(CharacterGameplayController target, float damage)
        {
            Owner.View.Attack(target);

            if (_hitDelay <= 0)
                Hit(target, damage);
            else
                _pending.Add((target, damage, _hitDelay));
        }

        public void Tick(double networkTime, float deltaTime)
        {
            for (var i = _pending.Count - 1; i >= 0; i--)
            {
                var hit = _pending[i];
                hit.Delay -= deltaTime;
                if (hit.Delay > 0)
                {
                    _pending[i] = hit;
                    continue;
                }

                _pending.RemoveAt(i);
                Hit(hit.Target, hit.Damage);
            }
        }

        private void Hit(CharacterGameplayController target, float damage)
        {
            // A target freed or killed meanwhile ignores the hit (ApplyDamage checks).
            target.ApplyDamage(Owner.View, damage, Owner.Model.Template.DamageType);
        }

        public void Dispose()
        {
            _pending.Clear();
        }
    }
}
