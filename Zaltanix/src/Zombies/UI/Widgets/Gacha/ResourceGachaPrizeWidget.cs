/*
 * Shows a resource prize from a gacha. It looks the resource up in the static game model and, if
 * the resource is unknown, stops before drawing anything or calling the base Show. Otherwise it
 * sets the icon from the resource id, fills the amount text and passes the model on to the base
 * widget.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Ui.Widgets.Gacha;
using zaltanix.corebase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Zombies.UI.Widgets.Gacha
{
	public class ResourceGachaPrizeWidget : GachaPrizeWidget<ResourceGachaPrizeModel>
	{
		[SerializeField] private Image _resourceIcon;
		[SerializeField] private TextMeshProUGUI _amountLabel;
		[Inject] private IAssetProvider _assetProvider;
		[Inject] private IGameStaticModel _gameStaticModel;

		protected override void Show(ResourceGachaPrizeModel model)
		{
			var resourceStaticModel = _gameStaticModel.GetResource(model.ResourceId);

			if (resourceStaticModel == null)
			{
				return;
			}

			_resourceIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.ResourceId);
			_amountLabel.text = model.AmountDelta.ToDotSeparated();
			base.Show(model);
		}
	}
}
