/*
 * Shows a yes/no or single-button confirmation popup whose accept and cancel actions run
 * caller-supplied callbacks. Callers set the text, the callbacks, the position and an optional
 * resource cost before the popup is shown. Every hide clears the callbacks and the cost widget, so
 * each showing must be set up again. The last position set is stored and re-applied when the
 * in-animation starts and after hiding.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Widgets;
using zaltanix.ui;
using TMPro;
using Zenject;
using DoozyUI;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class ConfirmationPopup : PopupMenu
    {
        #region Fields

        [Inject] private IAssetProvider _assetProvider;

        [SerializeField] private UIElement _uiElement;

        [SerializeField] private TextMeshProUGUI _descriptionLabel;
        [SerializeField] private TextMeshProUGUI _acceptButtonLabel;
        [SerializeField] private GameObject _cancelButton;
        [SerializeField] private TextMeshProUGUI _cancelButtonLabel;

        [SerializeField] private UIElement _darkBackground;
        [SerializeField] private ResourceLabelWidget ResourcesInfoObj;

        private Action _acceptCallback;
        private Action _cancelCallback;
        /// <summary>
        /// World-space position applied at in-animation start and on hide. It stays Vector3.zero
        /// until one of the position setters runs, so hiding before any call moves the popup to the
        /// origin.
        /// </summary>
        private Vector3 _newPosition;

        #endregion

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            _newPosition = position;
        }

        public void SetLocalPosition(Vector3 localPosition)
        {
            transform.localPosition = localPosition;
            // Reads back the world position the local one produced, so _newPosition is always
            // stored in world space.
            _newPosition = transform.position;
        }

        public void SetAcceptCallback(Action acceptCallback)
        {
            _acceptCallback = acceptCallback;
        }

        public void SetCancelCallback(Action cancelCallback)
        {
            _cancelCallback = cancelCallback;
        }

        public void SetDescription(string text)
        {
            _descriptionLabel.text = text;
        }

        public void SetAcceptText(string text)
        {
            _acceptButtonLabel.text = text;
        }

        public void SetCancelText(string text)
        {
            _cancelButtonLabel.text = text;
        }

        public void SetResourcesData(EResource resourceType, int resourceAmount)
        {
            ResourcesInfoObj.Set(resourceAmount, resourceType, ResourceLabelWidget.EMode.Cost);
            // The cost widget is hidden on initialize and on every hide, so it appears only for
            // showings that call this method.
            ResourcesInfoObj.gameObject.SetActive(true);
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            ResourcesInfoObj.gameObject.SetActive(false);
        }
        
        protected override void DoHide()
        {
            base.DoHide();

            transform.position = _newPosition;
            _acceptCallback = null;
            _cancelCallback = null;
            
            ResourcesInfoObj.gameObject.SetActive(false);
        }

        public void OnInAnimationStart()
        {
            transform.position = _newPosition;

            if (_darkBackground != null)
            {
                _darkBackground.Show(false);
            }
        }

        public void OnOutAnimationStart()
        {
            if (_darkBackground != null)
            {
                _darkBackground.Hide(false);
            }
        }

        public void OnAcceptButtonClick()
        {
            // Read into a local before Hide because DoHide nulls the field; the local still holds
            // the callback to invoke after the popup is hidden.
            var acceptCallback = _acceptCallback;

            Hide();
            acceptCallback?.Invoke();
        }

        public void OnCancelButtonClick()
        {
            var cancelCallback = _cancelCallback;

            Hide();
            cancelCallback?.Invoke();
        }

        public override void OnCloseButtonClick()
        {
            // The close button counts as cancel only while the cancel button is visible; on a
            // single-button popup, closing runs the accept callback.
            if (_cancelButton.activeInHierarchy)
                OnCancelButtonClick();
            else
                OnAcceptButtonClick();
        }

        public void EnableCancelButton()
        {
            _cancelButton.SetActive(true);
        }

        public void DisableCancelButton()
        {
            _cancelButton.SetActive(false);
        }
    }
}
