/*
 * Lets the player pick a chapter and a difficulty before opening level selection. Chapters come
 * from the static model and are shown as pooled widgets, unlocked ones first and locked ones
 * after, numbered by one running index across both groups. Selecting a widget runs two callbacks.
 * The start callback stores the index and resets the difficulty toggles; the end callback moves
 * the toggles under that widget and loads the description and image for that index. The explore
 * button passes the stored index and the chosen difficulty to the level selection menu.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Stats;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class ChapterSelectionMenu : ZombiesWarBasicMenu
    {
        private IAssetProvider _assetProvider;

        [SerializeField] private TextMeshProUGUI _chapterDescLabel;
        [SerializeField] private Image _chapterImage;
        [SerializeField] private ObjectPool _chapterWidgetPool;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _exploreButton;
        [SerializeField] private DifficultyTogglesWidget _difficultyTogglesWidget;
        [SerializeField] private ToggleGroup _toggleGroup;
        [SerializeField] private RectTransform _chaptersContainer;
        [SerializeField] private ScrollRect _chapterScrollRect;

        private List<ChapterWidget> _chapterWidgetList;
        private int _chapterSelected;

        [Inject] private IGameStaticModel _gameStaticModel;

        private List<ChapterModel> chapters;

        [Inject]
        public void InjectDependencies(IAssetProvider assetProvider)
        {
            _assetProvider = assetProvider;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // Listeners are removed first, so running DoInitialize again does not register each
            // handler twice.
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(GoToLastMainMenu);
            _exploreButton.onClick.RemoveAllListeners();
            _exploreButton.onClick.AddListener(GoToChapter);

            _chapterWidgetList = new List<ChapterWidget>();
            InitializeChapters();
            _difficultyTogglesWidget.Initialize();

            // _chapterSelected starts at 0, so the first initialization preselects the first
            // listed chapter. With no chapters the guard skips selection instead of indexing an
            // empty list.
            if (_chapterWidgetList.Count > _chapterSelected)
            {
                _difficultyTogglesWidget.ShowDifficultyToggles(_chapterWidgetList[_chapterSelected].transform);
                _chapterWidgetList[_chapterSelected].Select();
            }
        }

        protected override void DoShow()
        {
            base.DoShow();
            // In a ScrollRect a vertical normalized position of 1 is the top, so the list always
            // opens scrolled to the first chapter.
            _chapterScrollRect.verticalNormalizedPosition = 1;
        }

        private void InitializeChapters()
        {
            // The injected model must be a ZombieWarGameStaticModel, because the direct cast
            // throws InvalidCastException otherwise.
            chapters = ((ZombieWarGameStaticModel) _gameStaticModel).GetAllChapters();
            // Every pooled widget is returned and the list is cleared, so this can run again
            // without leaving widgets from the previous build.
            _chapterWidgetPool.FreeAll();
            _chapterWidgetList.Clear();

            var unlockedChapters = GetUnlockedChaptersIDs();
            // The index is the display position, not the chapter id. With chapter A locked and B
            // unlocked, B gets index 0 and A gets 1, and that index is what selection, the
            // localization keys and level selection receive.
            var chapterIndex = 0;

            foreach (var chapter in unlockedChapters)
            {
                var chapterButton = _chapterWidgetPool.Provide<ChapterWidget>();
                chapterButton.Initialize(chapterIndex, chapter, false, _toggleGroup, OnChapterSelectedStart,
                    OnChapterSelectedEnd);
                _chapterWidgetList.Add(chapterButton);
                chapterIndex++;
            }

            var lockedChapters = GetLockedChaptersIDs();
            foreach (var chapter in lockedChapters)
            {
                var chapterButton = _chapterWidgetPool.Provide<ChapterWidget>();
                chapterButton.Initialize(chapterIndex, chapter, true, _toggleGroup, OnChapterSelectedStart,
                    OnChapterSelectedEnd);
                _chapterWidgetList.Add(chapterButton);
                chapterIndex++;
            }
        }

        /// <summary>
        /// Both ID helpers keep the static model's order and test the same unlocked flag with
        /// opposite results, so together they list every chapter exactly once.
        /// </summary>
        private List<string> GetUnlockedChaptersIDs()
        {
            List<string> unlockedChapters = new List<string>();
            
            for (int i = 0; i < chapters.Count; i++)
            {
                if(chapters[i].unlocked)
                    unlockedChapters.Add(chapters[i].id);
            }
            
            return unlockedChapters;
        }
        
        private List<string> GetLockedChaptersIDs()
        {
            List<string> lockedChapters = new List<string>();

            for (int i = 0; i < chapters.Count; i++)
            {
                if(!chapters[i].unlocked)
                    lockedChapters.Add(chapters[i].id);
            }

            return lockedChapters;
        }

        /// <summary>
        /// Runs when a widget starts being selected. The difficulty resets to index 0, and the
        /// three toggles get the same fixed arguments whichever chapter is chosen.
        /// </summary>
        private void OnChapterSelectedStart(int chapterIndex)
        {
            _difficultyTogglesWidget.HideDifficultyToggles();
            _difficultyTogglesWidget.gameObject.SetActive(false);

            _chapterSelected = chapterIndex;

            _difficultyTogglesWidget.SelectDifficulty(0);
            _difficultyTogglesWidget.RefreshDifficultyToggles(0, 100, true);
            _difficultyTogglesWidget.RefreshDifficultyToggles(1, 60, true);
            _difficultyTogglesWidget.RefreshDifficultyToggles(2, 0, false);
        }

        private void OnChapterSelectedEnd(int chapterIndex)
        {
            // The keys use the display index: index 2 reads CHAPTER_DESC_2 from the SinglePlayer
            // category and loads the sprite named CHAPTER_2.
            _difficultyTogglesWidget.ShowDifficultyToggles(_chapterWidgetList[chapterIndex].transform);
            _chapterDescLabel.text =
                LocalizationSystem.Localize("CHAPTER_DESC_" + chapterIndex, LocalizationSystem.ECategory.SinglePlayer);
            _chapterImage.sprite = _assetProvider.ProvideResourceByName<Sprite>("CHAPTER_" + chapterIndex);
            Debug.Log("chapter " + chapterIndex + " selected");
        }

        private void GoToChapter()
        {
            // Uses the index and difficulty stored by the last selection. The as-cast gives null
            // unless the LevelSelectionMenu type resolves to a LevelSelectionMenu.
            var levelSelectionMenu =
                MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.LevelSelectionMenu, true) as
                    LevelSelectionMenu;
            levelSelectionMenu.RefreshChapterInfo(_chapterSelected, _difficultyTogglesWidget.DifficultySelected);
        }
    }
}
