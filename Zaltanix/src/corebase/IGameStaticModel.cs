using Zaltanix.Core.Game.Arenas;
using zaltanix.resources;

namespace zaltanix.corebase {
    /// <summary>
    /// Read access to the game's templates by id; unknown ids give null.
    /// </summary>
    public interface IGameStaticModel {
        CharacterStaticModel GetCharacter(string id);
        ItemStaticModel GetItem(string id);
        ResourceStaticModel GetResource(string id);
        ResourceStaticModel GetPremiumResource();
        ArenaStaticModel GetArena(string id);
        GachaSpinStaticModel GetGachaSpin(string id);
    }
}
