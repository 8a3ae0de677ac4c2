using System;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public static class TimeExtensions
    {
        /// <summary>
        /// The two largest units that are not zero, e.g. 1d 3h, 2h 5m, 4m 30s, 12s; 0s when none is left.
        /// </summary>
        public static string ToShortReadableTime(this TimeSpan time)
        {
            if (time < TimeSpan.Zero) time = TimeSpan.Zero;
            if (time.Days > 0) return time.Days + "d " + time.Hours + "h";
            if (time.Hours > 0) return time.Hours + "h " + time.Minutes + "m";
            if (time.Minutes > 0) return time.Minutes + "m " + time.Seconds + "s";
            return time.Seconds + "s";
        }

        public static string ToShortReadableTime(this int seconds)
        {
            return TimeSpan.FromSeconds(seconds).ToShortReadableTime();
        }
    }
}
