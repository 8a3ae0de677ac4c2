using System;
using System.Collections;
using TMPro;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Sales;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>Main menu button of the current sale, counting down the time it has left.</summary>
    public class OfferButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _timeLabel;

        private ISale _sale;
        private Action _onExpired;

        public void Init(ISale sale, Action onExpired)
        {
            _sale = sale;
            _onExpired = onExpired;
        }

        /// <summary>Starts the countdown of the sale given last.</summary>
        public void Init()
        {
            Stop();
            StartCoroutine(Countdown());
        }

        public void Stop()
        {
            StopAllCoroutines();
        }

        /// <summary>A sale already over just hides the button; one running out while shown also calls onExpired.</summary>
        private IEnumerator Countdown()
        {
            if (_sale.EndTime > DateTime.UtcNow)
            {
                while (_sale.EndTime > DateTime.UtcNow)
                {
                    _timeLabel.text = (_sale.EndTime - DateTime.UtcNow).ToString(@"hh\:mm\:ss");
                    yield return new WaitForSeconds(1f);
                }

                gameObject.SetActive(false);
                _onExpired?.Invoke();
                yield break;
            }

            gameObject.SetActive(false);
        }
    }
}
