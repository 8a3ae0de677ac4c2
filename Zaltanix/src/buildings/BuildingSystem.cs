using Zaltanix.ZombiesWar.Base;
using Zenject;

namespace zaltanix.buildings
{
    /// <summary>The player's buildings on the home screen.</summary>
    public class BuildingSystem
    {
        [Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicModel;

        /// <summary>Builds the building objects of buildings the player's data lists.</summary>
        public void Init()
        {
            _gameDynamicModel.RefreshWarehouses();
        }
    }
}
