/*
 * Maps the local player's numeric funnel to a name from FunnelSettings, and returns an empty id
 * when the number has no matching entry.
 */
using Zaltanix.Core.Game;
using Zaltanix.Core.Game.Funnel;
using zaltanix.corebase.user;
using Zenject;

namespace Zaltanix.Core.Game.Funnel
{
    public class FunnelSystem : IFunnelSystem
    {
        public FunnelSystem(FunnelSettings settings, [Inject(Id = "localplayer")]UserModel userModel)
        {
            _settings = settings;
            _userModel = userModel;
        }

        public bool HasFunnel
        {
            // Valid only when 0 <= funnel < funnelNames.Length. Example: with three names, funnel
            // 2 gives funnelNames[2], while -1 or 3 make FunnelId return string.Empty.
            get { return _userModel.funnel > -1 && _userModel.funnel < _settings.funnelNames.Length; }
        }

        public string FunnelId
        {
            get
            {
                if(!HasFunnel)
                {
                    return string.Empty;
                }

                return _settings.funnelNames[_userModel.funnel];
            }
        }

        private readonly FunnelSettings _settings;
        private readonly UserModel _userModel;
    }
}
