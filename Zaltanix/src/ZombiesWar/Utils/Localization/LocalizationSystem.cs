using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Localization
{
    /// <summary>
    /// Texts by category and key, read once from the shipped table Resources/Localization.json
    /// ({"UI": {"KEY": "text"}, ...}). A key missing from the table is shown as the key itself.
    /// </summary>
    public static class LocalizationSystem
    {
        public enum ECategory
        {
            UI,
            SinglePlayer,
            Characters
        }

        private static Dictionary<ECategory, Dictionary<string, string>> _table;

        public static string Localize(string key, ECategory category)
        {
            if (_table == null)
            {
                _table = JsonConvert.DeserializeObject<Dictionary<ECategory, Dictionary<string, string>>>(
                    Resources.Load<TextAsset>("Localization").text);
            }

            Dictionary<string, string> texts;
            string text;
            if (key != null && _table.TryGetValue(category, out texts) && texts.TryGetValue(key, out text))
            {
                return text;
            }

            return key;
        }
    }
}
