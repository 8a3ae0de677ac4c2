/*
 * Looks up named colours in a JSON table loaded once per instance and turns their hex text into
 * Unity colours.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>
    /// Colours read from the shipped table Resources/Colors.json ({"HARD": "#RRGGBB"}); an
    /// unknown key gives white.
    /// </summary>
    public class ColorLibrary : IColorLibrary
    {
        private readonly Dictionary<string, string> _colors =
            JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Colors").text);

        public Color GetAssociatedColor(string key)
        {
            string hex;
            if (key == null || !_colors.TryGetValue(key, out hex))
            {
                return Color.white;
            }

            int rgb = int.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            // Worked example: "#FF8000" parses to 0xFF8000, and shifting out each byte gives red
            // 1, green 128/255 ≈ 0.5 and blue 0; alpha stays 1.
            return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
        }
    }
}
