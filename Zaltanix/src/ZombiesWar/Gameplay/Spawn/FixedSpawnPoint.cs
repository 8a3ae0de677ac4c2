using UnityEngine;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombiesWar.Gameplay.Spawn
{
    /// <summary>
    /// A unit placed in the scene at the start of a battle, facing along the point's forward and
    /// heading for the enemy's vehicle. Nothing is spent and no card is drawn.
    /// </summary>
    public class FixedSpawnPoint : MonoBehaviour
    {
        [SerializeField]
        private string _character;
        [SerializeField]
        private int _level;

        private BattleController _battleController;

        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        public void Spawn(IFaction faction)
        {
            var enemy = _battleController.Factions.FindEnemyFactionOf(faction.Id);
            Vector3 position = transform.position;
            Vector3 target = enemy != null ? enemy.MainVehicle.View.Body.position : position + transform.forward;

            _battleController.SpawnCharacter(_battleController.Characters.GenerateGUID(faction), faction.Id, _character, _level,
                position, transform.forward, target, false, false);
        }
    }
}
