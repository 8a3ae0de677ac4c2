using System;
using zaltanix.corebase;
using zaltanix.corebase.user;

namespace zaltanix.resources {
    /// <summary>
    /// The player's premium currency and the conversion of other resources into it.
    /// </summary>
    public class ResourcesController {
        readonly IGameStaticModel _gameStaticModel;
        readonly UserController _userController;

        public ResourcesController(IGameStaticModel gameStaticModel, UserController userController) {
            _gameStaticModel = gameStaticModel;
            _userController = userController;
        }

        public string GetPremiumId() {
            return _gameStaticModel.GetPremiumResource().id;
        }

        public int GetPremium() {
            return _userController.GetResourceAmount(GetPremiumId());
        }

        /// <summary>
        /// Rounds up, so any positive amount costs at least one premium; none or less costs 0.
        /// Example: 90 seconds of "time" at 0.01 cost 1.
        /// </summary>
        public int CalculateConversionToPremium(string resourceId, int amount) {
            if (amount <= 0) {
                return 0;
            }
            return (int)Math.Ceiling(amount * (double)_gameStaticModel.GetResource(resourceId).premium_rate);
        }
    }
}
