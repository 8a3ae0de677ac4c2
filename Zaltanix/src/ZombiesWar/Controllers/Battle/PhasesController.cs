using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// The battle clock. When the regular time runs out with different turret counts the battle
    /// ends by timeout; with equal counts an overtime starts, which the first turret destroyed or
    /// the end of the overtime finishes.
    /// </summary>
    public class PhasesController : MonoBehaviour
    {
        [SerializeField]
        private BattleController _battle;
        [SerializeField]
        private float _regularTime = 180f;
        [SerializeField]
        private float _overtime = 60f;

        private float _elapsed;
        private bool _finished;
        private bool _isOvertime;

        public float RemainingTime => Mathf.Max(0, (_isOvertime ? _regularTime + _overtime : _regularTime) - _elapsed);

        public void Initialize()
        {
            _elapsed = 0;
            _finished = false;
            _isOvertime = false;
        }

        public void Tick(double time, float deltaTime)
        {
            if (_finished)
            {
                return;
            }

            _elapsed += deltaTime;
            if (RemainingTime > 0)
            {
                return;
            }

            var factions = _battle.Factions;
            if (!_isOvertime && _overtime > 0 && factions.CalculateRemainingTurrets(_battle.PlayerFaction) == factions.CalculateRemainingTurrets(_battle.EnemyFaction))
            {
                _isOvertime = true;
                return;
            }

            Finish();
        }

        public void OnCharacterDeath(CharacterGameplayController character)
        {
            if (_isOvertime && !_finished && character.Model.Template.Type == ECardType.Turret)
            {
                Finish();
            }
        }

        private void Finish()
        {
            _finished = true;
            _battle.FinishByTimeout();
        }
    }
}
