using UnityEngine;
using Zaltanix.Core.Analytics;

namespace Zaltanix.ZombiesWar.Utils
{
    /// <summary>
    /// Tracks the core loop (win a battle, claim its chest, upgrade or unlock a character) in
    /// PlayerPrefs, so the analytics hear once when a player has gone round it.
    /// </summary>
    public static class CoreLoopAnalyticHelper
    {
        public enum Step
        {
            Win,
            ClaimChest,
            UpgradeOrUnlock
        }

        /// <summary>Marks step done; true only when this completes the loop for the first time.</summary>
        public static bool CompleteStep(Step step)
        {
            if (IsLoopCompleted())
            {
                return false;
            }

            PlayerPrefs.SetInt("CORE_LOOP_" + step, 1);
            return IsLoopCompleted();
        }

        private static bool IsLoopCompleted()
        {
            foreach (Step step in System.Enum.GetValues(typeof(Step)))
            {
                if (PlayerPrefs.GetInt("CORE_LOOP_" + step, 0) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        public static void SendAnalytic(IAnalyticsProvider analyticsProvider)
        {
            analyticsProvider.SendEvent(new DesignEvent("CORE_LOOP:COMPLETED"));
        }
    }
}
