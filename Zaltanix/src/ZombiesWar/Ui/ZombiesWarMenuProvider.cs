using System;
using UnityEngine;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.ui;

namespace Zaltanix.ZombiesWar.Ui
{
    /// <summary>
    /// Holds the menus as its children (each GameObject named after its menu, or after its
    /// MenuType), switches between them, shows popups over them and keeps the main bar and the
    /// loading menu.
    /// </summary>
    public class ZombiesWarMenuProvider : MonoBehaviour
    {
        public enum MenuType
        {
            MainMenu,
            ArenaMenu,
            ChapterSelectionMenu,
            LevelSelectionMenu,
            SquadMenu,
            ShopMenu,
            OptionsMenu,
            NickMenu,
            OfferPopup,
            LevelUpPopup,
            EndBattleMenu,
            Gacha
        }

        public static ZombiesWarMenuProvider Instance { get; private set; }

        [SerializeField] private MainBar _mainBar;
        [SerializeField] private LoadingScreen _loadingMenu;

        private ZombiesWarBasicMenu _currentMenu;
        private MenuType _lastMainMenu = MenuType.MainMenu;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>Sets every menu up once, as the scene starts; they are shown later.</summary>
        private void Start()
        {
            foreach (var menu in GetComponentsInChildren<ZombiesWarBasicMenu>(true))
            {
                if (!menu.IsInitialized)
                {
                    menu.Initialize();
                }
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public T GetMenuNow<T>(string menuName) where T : ZombiesWarBasicMenu
        {
            return FindMenu(menuName) as T;
        }

        public ZombiesWarBasicMenu GetMenuAssociatedWithType(MenuType menuType)
        {
            return FindMenu(menuType.ToString());
        }

        private ZombiesWarBasicMenu FindMenu(string menuName)
        {
            foreach (var menu in GetComponentsInChildren<ZombiesWarBasicMenu>(true))
            {
                if (menu.name == menuName)
                {
                    return menu;
                }
            }

            Debug.LogError("Menu not found: " + menuName);
            return null;
        }

        /// <summary>
        /// Hides the current menu and shows the one of menuType. Unless keepLastMainMenu is set,
        /// the menu left becomes the one GoToLastMainMenu returns to. The main bar is shown with
        /// the new menu's title unless hideMainBar is set.
        /// </summary>
        public ZombiesWarBasicMenu TransitionTo(MenuType menuType, bool keepLastMainMenu = false, bool hideMainBar = false)
        {
            var menu = GetMenuAssociatedWithType(menuType);
            if (_currentMenu != null && _currentMenu != menu)
            {
                MenuType currentType;
                if (!keepLastMainMenu && Enum.TryParse(_currentMenu.name, out currentType))
                {
                    _lastMainMenu = currentType;
                }

                _currentMenu.Hide();
            }

            _currentMenu = menu;
            menu.Show();

            if (hideMainBar)
            {
                HideMainBar();
            }
            else
            {
                ShowMainBar(menu._mainBarLabelKey);
            }

            return menu;
        }

        public void GoToLastMainMenu()
        {
            var lastMainMenu = _lastMainMenu;
            _lastMainMenu = MenuType.MainMenu;
            TransitionTo(lastMainMenu, true);
        }

        /// <summary>Hides every menu, popup, the main bar and the loading menu at once.</summary>
        public void CloseAllNow()
        {
            foreach (var menu in GetComponentsInChildren<ZombiesWarBasicMenu>(true))
            {
                menu.Hide();
            }

            _currentMenu = null;
            _lastMainMenu = MenuType.MainMenu;
        }

        public void ShowPopup(PopupMenu popup)
        {
            popup.Show();
        }

        /// <summary>A notice with one button; closing it also runs acceptCallback.</summary>
        public void ShowConfirmationPopup(string descriptionKey, Action acceptCallback, string acceptKey)
        {
            var popup = PreparePopup(descriptionKey, acceptCallback, acceptKey);
            popup.DisableCancelButton();
            ShowPopup(popup);
        }

        /// <summary>
        /// A question with accept and cancel buttons, and the cost when a resource is given;
        /// accept runs acceptCallback, cancel or close runs cancelCallback.
        /// </summary>
        public void ShowDialogPopup(string descriptionKey, Action acceptCallback, Action cancelCallback = null,
            EResource? costResource = null, int cost = 0, string acceptKey = "ACCEPT", string cancelKey = "CANCEL")
        {
            var popup = PreparePopup(descriptionKey, acceptCallback, acceptKey);
            popup.SetCancelText(LocalizationSystem.Localize(cancelKey, LocalizationSystem.ECategory.UI));
            popup.SetCancelCallback(cancelCallback);
            popup.EnableCancelButton();
            ShowPopup(popup);
            if (costResource.HasValue)
            {
                popup.SetResourcesData(costResource.Value, cost);
            }
        }

        private ConfirmationPopup PreparePopup(string descriptionKey, Action acceptCallback, string acceptKey)
        {
            var popup = GetMenuNow<ConfirmationPopup>("ConfirmationPopup");
            // A popup still open from an earlier request is closed first, so its callbacks are
            // dropped before the new ones are set.
            popup.Hide();
            popup.SetDescription(LocalizationSystem.Localize(descriptionKey, LocalizationSystem.ECategory.UI));
            popup.SetAcceptText(LocalizationSystem.Localize(acceptKey, LocalizationSystem.ECategory.UI));
            popup.SetAcceptCallback(acceptCallback);
            return popup;
        }

        public void ShowLoadingMenu(string messageKey)
        {
            _loadingMenu.ShowMessage(messageKey);
        }

        public void HideLoadingMenu()
        {
            _loadingMenu.Hide();
        }

        public void ShowMainBar(string labelKey)
        {
            if (!_mainBar.IsShown)
            {
                _mainBar.Show();
            }

            _mainBar.RefreshName(labelKey);
        }

        public void HideMainBar()
        {
            _mainBar.Hide();
        }
    }
}
