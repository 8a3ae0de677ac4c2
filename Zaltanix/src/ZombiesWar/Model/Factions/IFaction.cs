using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Model.Factions
{
    public interface IFaction
    {
        int Id { get; }
        Color Color { get; }
        bool IsRemote { get; }
        Camera Camera { get; }
        SpawnArea SpawnArea { get; }
        CharacterGameplayController MainVehicle { get; }
        /// <summary>
        /// Counter of the ids this faction has handed out (see CharactersController.GenerateGUID).
        /// </summary>
        int EntitiesGUID { get; set; }
    }
}
