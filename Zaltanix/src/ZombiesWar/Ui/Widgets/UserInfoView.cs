/*
 * Copies the user model's nick value and gameplay level into two labels. They change only when
 * UpdateView is called again.
 */
using TMPro;
using UnityEngine;
using Zaltanix.ZombiesWar.User;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>The player's nick and level in the main bar.</summary>
    public class UserInfoView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _nickLabel;
        [SerializeField] private TextMeshProUGUI _levelLabel;

        public void UpdateView(ZombiesWarUserModel user)
        {
            _nickLabel.text = user.nick.Value;
            _levelLabel.text = user.gameplayLevel.ToString();
        }
    }
}
