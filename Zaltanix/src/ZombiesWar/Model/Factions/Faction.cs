/*
 * Mutable implementation of IFaction: the id is fixed at construction and every other value is set
 * afterwards, though readers through IFaction can change only EntitiesGUID.
 */
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Model.Factions
{
    public class Faction : IFaction
    {
        public Faction(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
        public Color Color { get; set; }
        public bool IsRemote { get; set; }
        public Camera Camera { get; set; }
        public SpawnArea SpawnArea { get; set; }
        public CharacterGameplayController MainVehicle { get; set; }
        public int EntitiesGUID { get; set; }
    }
}
