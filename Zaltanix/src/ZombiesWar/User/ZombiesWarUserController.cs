/*
 * Adds game-specific reads to the base user controller: the squad from the user model, the level
 * from the dynamic model's main player, and the arena taken from static arena data by the player's
 * elo.
 */
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Base;
using Zenject;

namespace Zaltanix.ZombiesWar.User
{
    /// <summary>
    /// The local user's squad, level and arena. Arenas are "ARENA_1", "ARENA_2", ...; the
    /// player is in the last one whose min_elo the elo reaches (variant 0 is ARENA_1).
    /// </summary>
    public class ZombiesWarUserController : UserController
    {
        private readonly ZombieWarGameStaticModel _gameStaticModel;
        private readonly ZombiesWarGameDynamicModel _gameDynamicModel;

        public ZombiesWarUserController([Inject(Id = "localplayer")] ZombiesWarUserModel model,
            ZombieWarGameStaticModel gameStaticModel,
            [Inject(Id = "localplayer")] ZombiesWarGameDynamicModel gameDynamicModel) : base(model)
        {
            _gameStaticModel = gameStaticModel;
            _gameDynamicModel = gameDynamicModel;
        }

        public string[] CurrentSquad => ((ZombiesWarUserModel) View.Model).CurrentSquad;

        public override int GetUserCurrentLevel()
        {
            return _gameDynamicModel.main_player.level;
        }

        public int GetCurrentArenaVariant()
        {
            int variant = 0;
            ArenaStaticModel next;
            // ARENA_1's min_elo is never checked. Take ARENA_2 at min_elo 1000, ARENA_3 at 2000
            // and an elo of 1500: the loop steps to variant 1, stops at ARENA_3, and the player is
            // in ARENA_2.
            while ((next = GetArena(variant + 1)) != null && next.min_elo <= GetElo())
            {
                variant++;
            }
            return variant;
        }

        public string GetCurrentArenaScene()
        {
            // Uses the same variant lookup, so the scene returned belongs to the arena the elo
            // reaches.
            return GetArena(GetCurrentArenaVariant()).scene;
        }

        private ArenaStaticModel GetArena(int variant)
        {
            return _gameStaticModel.GetArena("ARENA_" + (variant + 1));
        }
    }
}
