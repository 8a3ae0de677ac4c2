/*
 * Writes a resource amount and loads its icon, with a plus sign in Gain mode and none in Cost
 * mode.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Model;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui
{
    /// <summary>An amount of a resource with its icon, as a cost or as a gain.</summary>
    public class ResourceLabelWidget : MonoBehaviour
    {
        public enum EMode
        {
            Cost,
            Gain
        }

        [SerializeField] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Image _icon;

        [Inject] private IAssetProvider _assetProvider;

        public void Set(int amount, EResource resource, EMode mode)
        {
            // Cost shows the bare amount; no minus sign is added.
            _amountLabel.text = (mode == EMode.Gain ? "+" : string.Empty) + amount.ToDotSeparated();
            // The resource name is the enum name lower-cased, e.g. Gems becomes "gems".
            _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resource.ToString().ToLower());
        }
    }
}
