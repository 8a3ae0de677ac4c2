using System;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.ZombiesWar.Base;
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>Keeps the sale objects in step with the sales the player's data lists.</summary>
    public class SalesSystem : ISalesSystem
    {
        [Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicModel;
        [Inject] private IWarehouse<ISale> _salesWarehouse;

        /// <summary>
        /// Registers the running sales of the player's data that are not known yet; then onSuccess
        /// when every listed sale is known, onFailure otherwise (a sale that is over).
        /// </summary>
        public void Refresh(Action onSuccess, Action onFailure)
        {
            foreach (var sale in _gameDynamicModel.sales)
            {
                if (_salesWarehouse.Find(sale.Key) == null && sale.Value.EndTime > DateTime.UtcNow)
                {
                    _salesWarehouse.Register(sale.Key, sale.Value);
                }
            }

            _salesWarehouse.ResolvePending();
            foreach (string key in _gameDynamicModel.sales.Keys)
            {
                if (_salesWarehouse.Find(key) == null)
                {
                    onFailure();
                    return;
                }
            }

            onSuccess();
        }
    }
}
