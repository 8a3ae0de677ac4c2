/*
 * Shows one character's level, name, rarity, card, fragment progress, upgrade cost and stats, and
 * drives its upgrade. SetCharacter stores the id, and RefreshContent rebuilds the whole view from
 * the character system, using the static template when no character model exists. The upgrade
 * button first compares fragments with the next level's requirement. It then asks the resource
 * controller to check the cost, passing UpdateCharacterCall, which sends the level-up request
 * behind a loading menu. On success the view is refreshed, the tutorial is notified and the
 * level-up popup opens for the same character.
 */
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Stats;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Server;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Ui.Views;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class CharacterInfoMenu : ZombiesWarBasicMenu
    {
        private ZombiesWarCharacterSystem _characterSystem;
        private UserResourcesController _userResourcesController;

        [Inject] private IMessageBus bus;
        [Inject] private IAnalyticsProvider _analyticsProvider;

        [SerializeField] private Button _updateButton;
        [SerializeField] private Button _closeButton;
        [SerializeField] private TextMeshProUGUI _levelValueLabel;
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private TextMeshProUGUI _rarityLabel;
        [SerializeField] private TextMeshProUGUI _descLabel;
        [SerializeField] private ResourceLabelWidget _amountLabel;
        [SerializeField] private CardView _cardView;
        [SerializeField] private FragmentsWidget _fragmentWidget;
        [SerializeField] private Image _headerBackground;
        [SerializeField] private Image _headerExtensionBackground;
        [SerializeField] private Material _colorMaterial;
        [SerializeField] private Material _greyMaterial;
        [SerializeField] private ObjectPool _statWidgetPool;

        private List<GameObject> _statsList;
        private string _characterID;

        [Inject]
        public void InjectDependencies(ZombiesWarCharacterSystem characterSystem,
            UserResourcesController userResourcesController)
        {
            _characterSystem = characterSystem;
            _userResourcesController = userResourcesController;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _updateButton.onClick.RemoveAllListeners();
            _updateButton.onClick.AddListener(OnUpdateButtonClick);
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
            // The pool is initialized here, before any RefreshStats call takes widgets from it.
            _statWidgetPool.Initialize();
            _statsList = new List<GameObject>();
        }

        protected override void DoShow()
        {
            // Refreshes on every show, then tells the tutorial that the upgrade view opened.
            base.DoShow();
            RefreshContent();
            bus.Notify(new zaltanix.tutorial.TutorialMessageEvent(zaltanix.tutorial.MESSAGE_EVENTS
                .VIEW_UPGRADE_OPENED));
        }

        public void SetCharacter(string characterID)
        {
            // Refreshes at once so an already visible menu updates. Until an id is set,
            // RefreshContent returns early and leaves the fields as they are.
            Debug.Log("Showing character " + characterID);
            _characterID = characterID;
            RefreshContent();
        }

        private void RefreshContent()
        {
            if (_characterID == null)
            {
                return;
            }

            var characterModel = _characterSystem.GetCharacterModel(_characterID);
            // Without a character model the template supplies the static data. The level then
            // shows "-", fragment progress shows 0 of 1, the update button is hidden, the card is
            // greyed and the stats come from level 0 with no deltas.
            var characterStaticModel = characterModel == null
                ? _characterSystem.GetCharacterTemplate(_characterID)
                : characterModel.FullTemplate;
            _levelValueLabel.text = characterModel == null ? "-" : characterModel.VisualLevel.ToString();
            // Keys come from the template id: for id X the name key is CH_X and the description
            // key is CH_X_DESCRIPTION. Rarity uses the enum name in upper case, so a value named
            // Rare looks up RARE.
            _nameLabel.text =
                LocalizationSystem.Localize("CH_" + characterStaticModel.id,
                    LocalizationSystem.ECategory.Characters);
            _descLabel.text =
                LocalizationSystem.Localize("CH_" + characterStaticModel.id + "_DESCRIPTION",
                    LocalizationSystem.ECategory.Characters);
            _rarityLabel.text = LocalizationSystem.Localize(characterStaticModel.Rarity.ToString().ToUpper(),
                LocalizationSystem.ECategory.UI);
            var rarityColor = ZombiesWarCharacterModel.GetRarityColor(characterStaticModel.Rarity);
            _rarityLabel.color = rarityColor;
            _headerBackground.color = rarityColor;
            _headerExtensionBackground.color = rarityColor;

            _cardView.UpdateView(characterStaticModel);

            var fragments = characterModel == null ? 0 : characterModel.Fragments;
            // The requirement is for the next level, so at Level 2 it reads EvolutionQuantity[3].
            // Each evolution collection must hold an entry at Level + 1, or the indexing throws.
            var fragmentTotal = characterModel == null
                ? 1
                : characterStaticModel.EvolutionQuantity[characterModel.Level + 1];
            _fragmentWidget.SetFragments(fragments, fragmentTotal);

            if (characterModel != null)
            {
                _updateButton.gameObject.SetActive(true);
                // Only "gold" is shown as a gold cost; any other resource id is shown as gems.
                var evolutionResource =
                    characterStaticModel.EvolutionResources[characterModel.Level + 1] == "gold"
                        ? EResource.Gold
                        : EResource.Gems;
                _amountLabel.Set(characterStaticModel.EvolutionAmount[characterModel.Level + 1],
                    evolutionResource, ResourceLabelWidget.EMode.Cost);
                _cardView.SetCardMaterial(_colorMaterial);
                RefreshStats(_characterID, characterModel.Level, false);
            }
            else
            {
                _updateButton.gameObject.SetActive(false);
                _cardView.SetCardMaterial(_greyMaterial);
                RefreshStats(_characterID, 0, true);
            }
        }

        private void RefreshStats(string characterId, int level, bool characterLocked)
        {
            // Widgets from the previous refresh go back to the pool before new ones are taken, so
            // repeated refreshes do not stack rows.
            foreach (var widget in _statsList)
            {
                _statWidgetPool.Free(widget);
            }

            _statsList.Clear();

            foreach (EStat statType in StatCollectionTypes.StatTypes)
            {
                var statValue = _characterSystem.GetStat(characterId, level, statType);

                // AttackType is shown only when the Damage stat is above 0, whatever its own
                // value. HordeCount is shown only above 1. Every other stat is hidden only at
                // exactly 0, so negative values still show.
                if (statType == EStat.AttackType)
                {
                    var extraDamageValue = _characterSystem.GetStat(characterId, level, EStat.Damage);
                    if (extraDamageValue <= 0)
                    {
                        continue;
                    }
                }
                else if (statType == EStat.HordeCount && statValue <= 1)
                {
                    continue;
                }
                else if (statValue == 0)
                {
                    continue;
                }

                // The delta is taken against the next level, and a locked character always shows
                // 0.
                var statDelta = _characterSystem.GetStatDelta(characterId, level + 1, statType);

                if (characterLocked)
                {
                    statDelta = 0;
                }

                var statWidget = _statWidgetPool.Provide<LevelUpStatWidget>();
                statWidget.transform.position = Vector3.zero;
                // Improving stats move to the top. Each is placed first as it is created, so they
                // end up in reverse StatTypes order: if A and then B both improve, B is listed
                // above A.
                if (statDelta > 0)
                {
                    statWidget.transform.SetAsFirstSibling();
                }
                else
                {
                    statWidget.transform.SetAsLastSibling();
                }

                statWidget.InitValues(statType, _characterSystem.GetCharacterTemplate(characterId).Type,
                    statValue,
                    statDelta);

                _statsList.Add(statWidget.gameObject);
            }
        }

        private void OnUpdateButtonClick()
        {
            var characterModel = _characterSystem.GetCharacterModel(_characterID);
            if (characterModel == null)
            {
                return;
            }

            // Equal counts pass: with 10 fragments and a cost of 10, the resource check runs.
            var fragmentCost = characterModel.Template.EvolutionQuantity[characterModel.Level + 1];
            if (characterModel.Fragments >= fragmentCost)
            {
                var resourceId = characterModel.FullTemplate.EvolutionResources[characterModel.Level + 1];
                var resourceQuantity = characterModel.FullTemplate.EvolutionAmount[characterModel.Level + 1];
                // UpdateCharacterCall is handed over as the callback; this method sends no
                // level-up request itself.
                _userResourcesController.CheckResource(resourceId,
                    resourceQuantity,
                    UpdateCharacterCall);
            }
            else
            {
                // Not enough fragments: confirming the dialog opens the shop menu on tab 2.
                MenuProvider.ShowDialogPopup("ASK_BUY_CHARACTERS", () =>
                {
                    var shopMenu =
                        MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ShopMenu, true) as ShopMenu;
                    shopMenu.SetCurrentTab(2);
                });
            }
        }

        private void UpdateCharacterCall()
        {
            // The loading menu is hidden at the start of the callback, for success and failure
            // alike.
            MenuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
            _characterSystem.LevelUp(_characterID, (request, succeed) =>
            {
                MenuProvider.HideLoadingMenu();
                if (succeed)
                {
                    // The analytic is sent only when CompleteStep returns true for the upgrade
                    // step.
                    if (CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.UpgradeOrUnlock))
                    {
                        CoreLoopAnalyticHelper.SendAnalytic(_analyticsProvider);
                    }

                    // The refresh comes before the popup, so the menu underneath already shows the
                    // new level, cost and stats. On failure only an error is logged and the view
                    // stays as it was.
                    RefreshContent();
                    bus.Notify(new zaltanix.tutorial.TutorialMessageEvent(zaltanix.tutorial.MESSAGE_EVENTS
                        .CHARACTER_LEVEL_UP));
                    var levelUpPopup =
                        MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.LevelUpPopup, true) as LevelUpPopup;
                    levelUpPopup.Init(_characterID);
                }
                else
                {
                    Debug.LogError("Error on level up call");
                }
            });
        }
    }
}
