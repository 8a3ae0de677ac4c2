/*
 * Keeps DifficultySelected in step with a row of toggles. A toggle the player turns on writes its
 * index, while SelectDifficulty sets both the value and the toggle without firing that listener.
 * RefreshDifficultyToggles sets, per difficulty, whether its toggle can be picked and what
 * progress it shows. The row moves to an anchor's position when shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// The difficulty toggles (0 normal, 1 hard, 2 hell) shown under the selected chapter, each
    /// with the player's progress in percent.
    /// </summary>
    public class DifficultyTogglesWidget : MonoBehaviour
    {
        [SerializeField] private Toggle[] _toggles;
        [SerializeField] private TextMeshProUGUI[] _progressLabels;

        public int DifficultySelected { get; private set; }

        public void Initialize()
        {
            for (int i = 0; i < _toggles.Length; i++)
            {
                // Copying i into a local gives each listener its own index instead of the loop
                // variable's final value.
                int difficulty = i;
                _toggles[i].onValueChanged.RemoveAllListeners();
                _toggles[i].onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        DifficultySelected = difficulty;
                    }
                });
            }
        }

        public void SelectDifficulty(int difficulty)
        {
            DifficultySelected = difficulty;
            _toggles[difficulty].SetIsOnWithoutNotify(true);
        }

        public void RefreshDifficultyToggles(int difficulty, int progress, bool enabled)
        {
            _toggles[difficulty].interactable = enabled;
            // A progress of 75 shows as 75%.
            _progressLabels[difficulty].text = progress + "%";
        }

        public void ShowDifficultyToggles(Transform anchor)
        {
            gameObject.SetActive(true);
            transform.position = anchor.position;
        }

        public void HideDifficultyToggles()
        {
            gameObject.SetActive(false);
        }
    }
}
