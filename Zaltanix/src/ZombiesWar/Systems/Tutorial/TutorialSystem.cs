using UnityEngine;

namespace ZombiesWar.Systems.Tutorial
{
    /// <summary>
    /// The player's tutorial progress, kept in PlayerPrefs: "TUTORIAL_&lt;name&gt;" holds the
    /// number of steps done (0 = not started) and "TUTORIAL_&lt;name&gt;_COMPLETED" is 1 once the
    /// tutorial is finished.
    /// </summary>
    public class TutorialSystem
    {
        public bool IsCompleted(ETutorial tutorial)
        {
            return PlayerPrefs.GetInt("TUTORIAL_" + tutorial + "_COMPLETED", 0) == 1;
        }

        /// <summary>Steps count from 0; a completed tutorial has every step done.</summary>
        public bool IsStepCompleted(ETutorial tutorial, int step = 0)
        {
            return IsCompleted(tutorial) || PlayerPrefs.GetInt("TUTORIAL_" + tutorial, 0) > step;
        }
    }
}
