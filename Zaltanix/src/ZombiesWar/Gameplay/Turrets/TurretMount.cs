using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Turrets
{
    /// <summary>
    /// A place on a vehicle or in the scene where a turret unit is put at the start of a battle.
    /// A vehicle's turret is parented to the mount, so it travels with the vehicle.
    /// </summary>
    public class TurretMount : MonoBehaviour
    {
        private BattleController _battleController;

        public IFaction Faction { get; set; }

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        /// <summary>
        /// The turret gets the player's level. Without injection (a pooled vehicle) the scene's
        /// battle controller is used.
        /// </summary>
        public void Mount(ZombiesWarCharacterStaticModel turret, ZombiesWarCharacterDynamicModel player, Vector3 direction)
        {
            var battle = _battleController ?? BattleController.instance;
            int guid = battle.Characters.GenerateGUID(Faction);
            Vector3 position = transform.position;

            battle.SpawnCharacter(guid, Faction.Id, turret.id, player.level, position, direction, position, false, false);

            var spawned = battle.Characters.FindCharacterController(guid);
            if (spawned != null)
            {
                spawned.transform.SetParent(transform, true);
            }
        }
    }
}
