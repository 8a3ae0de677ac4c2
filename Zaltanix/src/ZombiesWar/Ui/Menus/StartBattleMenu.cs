/*
 * Loading screen that also fills four labels with both players' names and ratings; Initialize only
 * writes them and does not show the screen.
 */
using TMPro;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Versus screen shown while an online battle loads: both players' nicks and elos.</summary>
    public class StartBattleMenu : LoadingScreen
    {
        [SerializeField] private TextMeshProUGUI _playerNameLabel;
        [SerializeField] private TextMeshProUGUI _playerEloLabel;
        [SerializeField] private TextMeshProUGUI _rivalNameLabel;
        [SerializeField] private TextMeshProUGUI _rivalEloLabel;

        public void Initialize(string playerName, int playerElo, string rivalName, int rivalElo)
        {
            _playerNameLabel.text = playerName;
            // Ratings use default int formatting, with no digit grouping.
            _playerEloLabel.text = playerElo.ToString();
            _rivalNameLabel.text = rivalName;
            _rivalEloLabel.text = rivalElo.ToString();
        }
    }
}
