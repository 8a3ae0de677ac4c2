using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Views
{
    /// <summary>A character's fragments against those the next level needs, as "3/10" and a bar.</summary>
    public class FragmentsWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private Slider _bar;

        public void SetFragments(int fragments, int total)
        {
            _label.text = fragments + "/" + total;
            _bar.value = Mathf.Clamp01((float)fragments / total);
        }
    }
}
