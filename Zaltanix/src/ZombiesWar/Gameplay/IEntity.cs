using Zaltanix.ZombiesWar.Model.Factions;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay
{
    /// <summary>
    /// Anything in the battle that has an id, a faction and a body: characters and spells.
    /// </summary>
    public interface IEntity
    {
        int GUID { get; }
        IFaction Faction { get; }
        Rigidbody Body { get; }
    }
}
