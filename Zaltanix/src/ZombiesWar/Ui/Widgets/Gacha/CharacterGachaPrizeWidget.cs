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
	/// <summary>
	/// Shows a character prize as its portrait, its "x"-prefixed card amount and a mark when the
	/// character is new, skipping characters unknown to the static model.
	/// </summary>
	public class CharacterGachaPrizeWidget : GachaPrizeWidget<CharacterGachaPrizeModel>
	{
		[SerializeField] private Image _image;
		[SerializeField] private TextMeshProUGUI _amountLabel;
		[SerializeField] private GameObject _newMark;
		[Inject] private IAssetProvider _assetProvider;
		[Inject] private IGameStaticModel _gameStaticModel;

		protected override void Show(CharacterGachaPrizeModel model)
		{
			if (_gameStaticModel.GetCharacter(model.TemplateId) == null)
			{
				return;
			}

			_image.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.TemplateId);
			_amountLabel.text = "x" + model.AmountDelta.ToDotSeparated();
			_newMark.SetActive(model.IsNew);
			base.Show(model);
		}
	}
}
