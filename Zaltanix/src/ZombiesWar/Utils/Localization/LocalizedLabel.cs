using TMPro;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Localization
{
    /// <summary>Writes the localized text of its key into the label on the same object.</summary>
    public class LocalizedLabel : MonoBehaviour
    {
        [SerializeField] protected string _key;
        [SerializeField] protected LocalizationSystem.ECategory _category;

        public void SetKeyAndLocalize(string key)
        {
            _key = key;
            GetComponent<TextMeshProUGUI>().text = LocalizationSystem.Localize(_key, _category);
        }
    }
}
