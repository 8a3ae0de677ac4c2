using System;
using UnityEngine;
using Zaltanix.Core.Game.Audio;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui
{
    /// <summary>
    /// Base of every menu. The provider initializes its menus at start (a menu shown earlier is
    /// initialized then); Initialize can be called again to rebuild it. Show activates the object
    /// before DoShow runs, Hide deactivates it after DoHide.
    /// </summary>
    public class ZombiesWarBasicMenu : MonoBehaviour
    {
        [Inject] protected ZombiesWarMenuProvider _menuController;

        protected AudioSystem _audioSystem;

        /// <summary>Localization key of the title the main bar shows with this menu.</summary>
        [SerializeField] protected internal string _mainBarLabelKey;

        /// <summary>Runs once after the next Hide.</summary>
        public Action OnHide;

        public bool IsInitialized { get; private set; }

        public bool IsShown { get; private set; }

        protected ZombiesWarMenuProvider MenuProvider
        {
            get { return _menuController; }
        }

        public void Initialize()
        {
            IsInitialized = true;
            DoInitialize();
        }

        public void Show()
        {
            if (!IsInitialized)
            {
                Initialize();
            }

            gameObject.SetActive(true);
            IsShown = true;
            DoShow();
        }

        /// <summary>Shows without going through the provider's transition.</summary>
        public void ShowNow()
        {
            Show();
        }

        public void Hide()
        {
            if (!IsShown)
            {
                return;
            }

            IsShown = false;
            DoHide();
            gameObject.SetActive(false);
            var onHide = OnHide;
            OnHide = null;
            onHide?.Invoke();
        }

        protected virtual void DoInitialize()
        {
        }

        protected virtual void DoShow()
        {
        }

        protected virtual void DoHide()
        {
        }

        public virtual void OnCloseButtonClick()
        {
            GoToLastMainMenu();
        }

        protected void GoToLastMainMenu()
        {
            MenuProvider.GoToLastMainMenu();
        }
    }
}
