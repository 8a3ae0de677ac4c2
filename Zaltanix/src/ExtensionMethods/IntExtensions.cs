namespace Zaltanix.ExtensionMethods
{
    public static class IntExtensions
    {
        public static string ToDotSeparated(this int value)
        {
            return Core.Game.Utils.ExtensionMethods.IntExtensions.ToDotSeparated(value);
        }

        /// <summary>A resource amount for the bars: dot separated below 100.000, then "123K", "4M".</summary>
        public static string ToResource(this int value)
        {
            if (value >= 10000000)
            {
                return value / 1000000 + "M";
            }

            return value >= 100000 ? value / 1000 + "K" : value.ToDotSeparated();
        }
    }
}
