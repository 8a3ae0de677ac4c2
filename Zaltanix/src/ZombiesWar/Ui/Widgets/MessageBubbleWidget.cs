using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// A speech bubble: shows a localized text for a while, then hides. A new message replaces
    /// the current one and restarts the time.
    /// </summary>
    public class MessageBubbleWidget : MonoBehaviour
    {
        [SerializeField]
        private Text _label;

        private Sequence _hide;

        public void Show(string key, LocalizationSystem.ECategory category, float duration)
        {
            _label.text = LocalizationSystem.Localize(key, category);
            gameObject.SetActive(true);
            _hide?.Kill();
            _hide = DOTween.Sequence().AppendInterval(duration).AppendCallback(() => gameObject.SetActive(false));
        }
    }
}
