/*
 * Formats integers with dots as thousands separators for display.
 */
using System.Globalization;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public static class IntExtensions
    {
        /// <summary>Thousands separated by dots: 1234567 gives "1.234.567".</summary>
        public static string ToDotSeparated(this int value)
        {
            // The group pattern works with this separator: 0 gives "0", and -1234 gives "-1.234".
            return value.ToString("#,0", new NumberFormatInfo { NumberGroupSeparator = "." });
        }
    }
}
