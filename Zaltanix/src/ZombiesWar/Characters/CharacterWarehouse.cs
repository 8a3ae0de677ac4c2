/*
 * A Warehouse of ZombiesWarCharacterModel entries; it adds no members of its own.
 */
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.ZombiesWar.Characters
{
    public class CharacterWarehouse : Warehouse<ZombiesWarCharacterModel>
    {
    }
}
