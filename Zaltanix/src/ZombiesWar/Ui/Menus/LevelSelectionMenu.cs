/*
 * Lets the player browse a single-player chapter at a chosen difficulty, see its levels, its
 * locked survivors and its rewards, and then start a PvE match or open the squad menu.
 * DoInitialize wires the three buttons and creates the widget list, and DoShow resets both scroll
 * views. A caller then invokes RefreshChapterInfo, which stores the chapter and difficulty,
 * rebuilds the pooled level and survivor widgets, fills the chapter reward and selects the first
 * level. Each level widget is given OnLevelSelected as its callback, and that method fills the
 * level info panel from the stored chapter. The play button writes fixed battle settings into the
 * injected BattleData and starts matchmaking with the current user's data.
 */
using System;
using System.Collections.Generic;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Ui.Views;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Localization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// Relies on the base menu calling DoInitialize before DoShow, and on Zenject calling
    /// InjectDependencies before any button handler or refresh runs.
    /// </summary>
    public class LevelSelectionMenu : ZombiesWarBasicMenu
    {
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _playButton;
        [SerializeField] private Button _squadButton;
        
        [SerializeField] private Image _difficultyBackground;
        [SerializeField] private TextMeshProUGUI _difficultyLabel;
        [SerializeField] private TextMeshProUGUI _chapterLabel;

        /// <summary>
        /// FreeAll returns every pooled widget before a rebuild, so widgets are reused across
        /// chapter refreshes instead of being created on each call.
        /// </summary>
        [SerializeField] private ObjectPool _levelPool;
        [SerializeField] private ObjectPool _charactersPool;
        
        [Header("Level Info")]
        [SerializeField] private TextMeshProUGUI _levelNameLabel;
        [SerializeField] private TextMeshProUGUI _levelDescLabel;
        [SerializeField] private Image _levelRewardResourceImage;
        [SerializeField] private TextMeshProUGUI _levelRewardResourceLabel;
        [SerializeField] private Image _levelRewardChestImage;
        [SerializeField] private GameObject _levelRewardChestObject;
        [SerializeField] private CardView _levelRewardCharacterCardView;
        [SerializeField] private GameObject _levelRewardCharacterObject;
        
        [Header("Chapter rewards")]
        [SerializeField] private CardView _chapterRewardCardView;
        [SerializeField] private TextMeshProUGUI _chapterRewardNumberLabel;
        [SerializeField] private TextMeshProUGUI _chapterRewardDescLabel;

        [SerializeField] private ToggleGroup _toggleGroup;
        
        [SerializeField] private ScrollRect _levelScrollRect;
        [SerializeField] private ScrollRect _characterScrollRect;

        private int _chapterSelected;
        private int _chapterDifficultySelected;
        private int _levelSelected;
        /// <summary>
        /// Holds widgets in the order they were provided, so a widget's list position equals the
        /// level index passed to its Setup.
        /// </summary>
        private List<ChapterLevelWidget> _levelWidgets;
        
        private BattleData _battleConfig;
        private UserController _userController;
        private IColorLibrary _colorLibrary;
        private IAssetProvider _assetProvider;
        private ZombiesWarCharacterSystem _characterSystem;

        
        [Inject]
        public void InjectDependencies(BattleData battleConfig, UserController userController, IColorLibrary colorLibrary, IAssetProvider assetProvider, ZombiesWarCharacterSystem characterSystem)
        {
            _battleConfig = battleConfig;
            _userController = userController;
            _colorLibrary = colorLibrary;
            _assetProvider = assetProvider;
            _characterSystem = characterSystem;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            
            // Removing listeners before adding them keeps each button bound to exactly one
            // handler, even if initialization runs more than once.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);

            _playButton.onClick.RemoveAllListeners();
            _playButton.onClick.AddListener(GoToPVE);
            
            _squadButton.onClick.RemoveAllListeners();
            _squadButton.onClick.AddListener(GoToSquadSelection);

            _levelWidgets = new List<ChapterLevelWidget>();
        }
        
        protected override void DoShow()
        {
            base.DoShow();

            // Runs on every show: a vertical position of 1 is the top of the level list, and a
            // horizontal position of 0 is the left end of the survivor row.
            _levelScrollRect.verticalNormalizedPosition = 1;
            _characterScrollRect.horizontalNormalizedPosition = 0;
        }

        private void GoToPVE()
        {
            // These values go into the shared BattleData before StartMatchmaking is called, so the
            // match that matchmaking starts can read them.
            _battleConfig.Scenario = "BattleZone1";
            _battleConfig.IsOnline = false;
            _battleConfig.IsMatchReady = false;
            _battleConfig.IsEnemyRemotePlayer = false;
            _battleConfig.WaterCapacity = 10;
            _battleConfig.WaterInitialAmount = 7;
            _battleConfig.WaterProductionRate = 0.4f;
            _battleConfig.FuelCapacity = 10;
            _battleConfig.FuelInitialAmount = 0;
            _battleConfig.FuelProductionRate = 0.05f;

            var user = _userController.View.Model;
            MultiplayerMachine.instance.StartMatchmaking(new MultiplayerPlayerData(user.id_user, user.nick.Value, user.elo.Value, user.clanName, _userController.GetUserCurrentLevel(), user.clanVisuals));
        }

        private void GoToSquadSelection()
        {
            MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.SquadMenu, true);
        }
        
        /// <summary>
        /// Needs DoInitialize to have run first, because without _levelWidgets RefreshLevels
        /// returns early and the list stays empty.
        /// </summary>
        public void RefreshChapterInfo(int chapterIndex, int difficultyIndex)
        {
            _chapterSelected = chapterIndex;
            _chapterDifficultySelected = difficultyIndex;
            
            _chapterLabel.text = LocalizationSystem.Localize($"CHAPTER_{chapterIndex}", LocalizationSystem.ECategory.SinglePlayer);
            // Any difficultyIndex other than 1 or 2, including negative values, falls back to
            // NORMAL. The same key drives both the localized label and the colour lookup, so an
            // index of 2 gives HELL text on the HELL colour.
            string difficulty = "NORMAL";
            if (difficultyIndex == 1)
            {
                difficulty = "HARD";
            }
            else if (difficultyIndex == 2)
            {
                difficulty = "HELL";
            }
            _difficultyLabel.text = LocalizationSystem.Localize(difficulty, LocalizationSystem.ECategory.UI);
            _difficultyBackground.color = _colorLibrary.GetAssociatedColor(difficulty);
            
            // Levels are rebuilt before index 0 is selected, so Select acts on the first widget of
            // the new list; this requires at least one level.
            RefreshLevels(GetLevels());
            RefreshSurvivors(GetSurvivors());
            RefreshChapterReward();
            _levelWidgets[0].Select();
        }

        private void RefreshChapterReward()
        {
            ZombiesWarCharacterStaticModel rewardCharacter = GetCharacterChapterReward();
            _chapterRewardCardView.UpdateView(rewardCharacter);
            // The amount is prefixed with "x", so 2 shows as "x2". The rarity enum's name is used
            // as the localization key.
            _chapterRewardNumberLabel.text = "x" + GetCharacterChapterRewardAmount();
            _chapterRewardDescLabel.text = LocalizationSystem.Localize(rewardCharacter.Rarity.ToString(), LocalizationSystem.ECategory.UI);
        }

        private int GetCharacterChapterRewardAmount()
        {
            return 2;
        }

        private ZombiesWarCharacterStaticModel GetCharacterChapterReward()
        {
            return _characterSystem.GetCharacterTemplate("BIKER");
        }

        private List<ZombiesWarCharacterStaticModel> GetSurvivors()
        {
            return _characterSystem.GetOrderedLockedCharactersIDs();
        }

        private void RefreshSurvivors(List<ZombiesWarCharacterStaticModel> characterTemplates)
        {
            // A null list leaves the current survivor widgets in place. Otherwise every pooled
            // widget is freed and one ArenaCardWidget is set up per template, in list order.
            if (characterTemplates == null)
                return;
            _charactersPool.FreeAll();
            
            foreach (var characterTemplate in characterTemplates)
            {
                var characterWidget = _charactersPool.Provide<ArenaCardWidget>();
                characterWidget.Setup(characterTemplate);
            }
        }

        /// <summary>
        /// Builds keys from the stored chapter and the zero-based index. For example, chapter 2 and
        /// level 3 give the name "3. " plus localized CHAPTER_2_LEVEL_3, and the description key
        /// CHAPTER_2_LEVEL_3_DESC.
        /// </summary>
        private void OnLevelSelected(int levelIndex)
        {
            _levelSelected = levelIndex;
            var levelId = "CHAPTER_" + _chapterSelected + "_LEVEL_" + levelIndex;
            _levelNameLabel.text = levelIndex + ". " + LocalizationSystem.Localize(levelId, LocalizationSystem.ECategory.SinglePlayer);
            _levelDescLabel.text = LocalizationSystem.Localize(levelId + "_DESC", LocalizationSystem.ECategory.SinglePlayer);
            if (IsLevelRewardAChest())
            {
                // The chest and character panels are switched as a pair so that exactly one of
                // them is visible. Because IsLevelRewardAChest returns true, the chest branch is
                // the one taken.
                _levelRewardCharacterObject.SetActive(false);
                _levelRewardChestObject.SetActive(true);
                _levelRewardChestImage.sprite = _assetProvider.ProvideResourceByName<Sprite>(GetChestReward(), false);
            }
            else
            {
                _levelRewardCharacterObject.SetActive(true);
                _levelRewardChestObject.SetActive(false);
                _levelRewardCharacterCardView.UpdateView(GetCharacterLevelReward());
            }
            // The resource label and icon are set after either branch, so they update for every
            // level.
            _levelRewardResourceLabel.text = GetResourceRange();
            _levelRewardResourceImage.sprite = _assetProvider.ProvideResourceByName<Sprite>(GetResourceReward(), false);
        }

        private bool IsLevelRewardAChest()
        {
            return true;
        }

        private string GetResourceRange()
        {
            return "110-560";
        }

        private string GetResourceReward()
        {
            return "gold";
        }
        
        private ZombiesWarCharacterStaticModel GetCharacterLevelReward()
        {
            return _characterSystem.GetCharacterTemplate("BIKER");
        }

        private string GetChestReward()
        {
            return "nuclear_box";
        }

        private List<string> GetLevels()
        {
            var levels = new List<string>();
            // Produces ten keys numbered 0 to 9. Chapter 1 yields CHAPTER_1_LEVEL_0 through
            // CHAPTER_1_LEVEL_9, the same format OnLevelSelected builds, so widget ids and
            // info-panel keys line up.
            for (int i = 0; i < 10; i++)
            {
                levels.Add("CHAPTER_" + _chapterSelected + "_LEVEL_" + i);
            }
            return levels;
        }
        
        private void RefreshLevels(List<string> levels)
        {
            if (levels == null || _levelWidgets == null)
                return;
            // Clearing the tracking list together with freeing the pool keeps the list in step
            // with the widgets that are active.
            _levelWidgets.Clear();
            _levelPool.FreeAll();
            for (int j = 0; j < levels.Count; j++)
            {
                var levelWidget = _levelPool.Provide<ChapterLevelWidget>();
                // Here j is both the list position and the index the widget reports back through
                // OnLevelSelected. All widgets share the one toggle group.
                levelWidget.Setup(j, levels[j], _toggleGroup, IsLevelUnlocked(j), OnLevelSelected, HasLevelOffer(j), GetOfferLevelResource(j), GetOfferLevelEndTime(j));

                _levelWidgets.Add(levelWidget);
            }
            
        }
        
        private bool HasLevelOffer(int levelIndex)
        {
            // True for indices divisible by 5, so among levels 0 to 9, levels 0 and 5 carry an
            // offer.
            return levelIndex % 5 == 0;
        }

        private bool IsLevelUnlocked(int levelIndex)
        {
            // With ten levels, levels 0 through 8 are unlocked and level 9 is locked.
            return levelIndex <= 8;
        }

        private string GetOfferLevelResource(int levelIndex)
        {
            return "gold";
        }
        
        private DateTime GetOfferLevelEndTime(int levelIndex)
        {
            // Computed as one day after the local current time on each call, so each widget gets
            // its own moment a few ticks apart.
            return DateTime.Now.AddDays(1);
        }
    }
}
