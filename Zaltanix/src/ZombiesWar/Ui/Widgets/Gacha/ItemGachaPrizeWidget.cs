/*
 * Shows an item prize from a gacha. The item template is looked up in the static game model, and
 * an unknown template ends Show before anything is drawn or the base Show runs.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using zaltanix.corebase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
	public class ItemGachaPrizeWidget : GachaPrizeWidget<ItemGachaPrizeModel>
	{
		[SerializeField] private Image _image;
		[SerializeField] private TextMeshProUGUI _amountLabel;
		[Inject] private IAssetProvider _assetProvider;
		[Inject] private IGameStaticModel _gameStaticModel;

		protected override void Show(ItemGachaPrizeModel model)
		{
			var itemStaticModel = _gameStaticModel.GetItem(model.TemplateId);

			if (itemStaticModel == null)
			{
				return;
			}

			// The sprite is looked up by the static item's id, not the prize's template id, and
			// the amount label is prefixed with "x".
			_image.sprite = _assetProvider.ProvideResourceByName<Sprite>(itemStaticModel.id);
			_amountLabel.text = "x" + model.AmountDelta.ToDotSeparated();
			base.Show(model);
		}
	}
}
