/*
 * Shop screen that shows one tab page at a time.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>The shop; its tabs are 0 gold, 1 gems, 2 characters.</summary>
    public class ShopMenu : ZombiesWarBasicMenu
    {
        [SerializeField] private GameObject[] _tabs;

        public void SetCurrentTab(int tab)
        {
            for (int i = 0; i < _tabs.Length; i++)
            {
                // Exactly the chosen tab is active; an out-of-range index hides them all.
                _tabs[i].SetActive(i == tab);
            }
        }
    }
}
