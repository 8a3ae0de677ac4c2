/*
 * Counts how many of one faction's turrets are destroyed and mirrors that count in a row of icons,
 * which are hidden from the last icon backward.
 */
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Factions;

namespace ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// One icon per turret of a faction; each destroyed turret of that faction hides one icon.
    /// </summary>
    public class PlayerTurretsCounter : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _icons;

        private int _destroyed;

        public IFaction Faction { get; set; }

        public void Initialize()
        {
            _destroyed = 0;
            foreach (var icon in _icons)
            {
                icon.SetActive(false);
            }
        }

        public void ShowIcons()
        {
            for (int i = 0; i < _icons.Length; i++)
            {
                // With 4 icons and 1 destroyed, icons 0 to 2 show and icon 3 stays hidden.
                _icons[i].SetActive(i < _icons.Length - _destroyed);
            }
        }

        public void OnTurretDestroyed(CharacterGameplayController turret)
        {
            // Turrets of other factions are ignored, and the count stops at the number of icons so
            // the index below stays in range.
            if (turret.Model.Faction != Faction || _destroyed >= _icons.Length)
            {
                return;
            }
            _destroyed++;
            _icons[_icons.Length - _destroyed].SetActive(false);
        }
    }
}
