/*
 * Shows the battle's remaining time each frame once Initialize has been called; before that Update
 * does nothing, so the label keeps its designed text.
 */
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zenject;

namespace ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// The battle's clock: the remaining time as minutes and seconds, e.g. 125.2 s shows "2:06".
    /// </summary>
    public class BattleInfoWidget : MonoBehaviour
    {
        [SerializeField]
        private Text _timeLabel;

        private BattleController _battle;
        private bool _initialized;

        [Inject]
        public void InjectDependencies(BattleController battle)
        {
            _battle = battle;
        }

        public void Initialize()
        {
            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // Rounding up means a fraction of a second left still shows 0:01, and the clock reads
            // 0:00 only at zero.
            int seconds = (int)System.Math.Ceiling(_battle.RemainingTime);
            _timeLabel.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
