/*
 * Shows a chest sprite, tweens it from the popup's centre to a world position, then hides and
 * reports back; DoShow uses whatever Setup last stored.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.ui;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>Shows a new chest that then flies to its inventory slot and closes.</summary>
    public class NewBoxPopup : PopupMenu
    {
        [SerializeField] private Image _boxImage;
        [SerializeField] private float _flyDuration = 0.8f;

        private Vector3 _target;
        private Action _onComplete;

        public void Setup(Vector3 target, Action onComplete, Sprite boxSprite)
        {
            _target = target;
            _onComplete = onComplete;
            _boxImage.sprite = boxSprite;
        }

        protected override void DoShow()
        {
            base.DoShow();
            _boxImage.transform.localPosition = Vector3.zero;
            _boxImage.transform.DOMove(_target, _flyDuration).OnComplete(() =>
            {
                // Clearing the field before Hide and calling the saved copy afterwards means the
                // callback runs once per Setup, after the popup is hidden.
                var onComplete = _onComplete;
                _onComplete = null;
                Hide();
                onComplete?.Invoke();
            });
        }
    }
}
