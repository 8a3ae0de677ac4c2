using TMPro;
using UnityEngine;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Screen shown while a scene loads or the server is awaited.</summary>
    public class LoadingScreen : ZombiesWarBasicMenu
    {
        [SerializeField] private TextMeshProUGUI _messageLabel;

        public void ShowMessage(string messageKey)
        {
            if (_messageLabel != null)
            {
                _messageLabel.text = LocalizationSystem.Localize(messageKey, LocalizationSystem.ECategory.UI);
            }

            Show();
        }
    }
}
