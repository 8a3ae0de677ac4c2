using TMPro;

namespace Zaltanix.ZombiesWar.Utils.Localization
{
    /// <summary>A localized label whose text is a format filled with values, e.g. "Arena {0}".</summary>
    public class FormattedLocalizedLabel : LocalizedLabel
    {
        public void Localize(params object[] values)
        {
            GetComponent<TextMeshProUGUI>().text = string.Format(LocalizationSystem.Localize(_key, _category), values);
        }
    }
}
