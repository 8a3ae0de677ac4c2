/*
 * Runs the in-battle HUD. Initialize sets up the info widget, both turret counters and the
 * animator, and fades the panel in. SetFactions assigns a faction to each turret counter, and each
 * turret death is forwarded to both counters. Speech bubbles are placed over characters found
 * through the injected BattleController, converting world positions to canvas points with the
 * player faction's camera.
 */
using UnityEngine;
using DG.Tweening;
using Zaltanix.ZombiesWar.Model.Factions;
using Zenject;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using ZombiesWar.Ui.Widgets;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// A single public Initialize satisfies both IInitializable interfaces, since C# lets one
    /// method implement matching members of several interfaces.
    /// </summary>
    public class BattleMenu : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [SerializeField]
        private BattleInfoWidget _infoWidget;
        [SerializeField]
        public PlayerTurretsCounter _playerTurretsCounter;
        [SerializeField]
        public PlayerTurretsCounter _enemyTurretsCounter;
        [SerializeField]
        public BattleMenuAnimator _battleMenuAnimator;

        [Header("Messages")]
        [SerializeField]
        private MessageBubbleWidget _messageWidget;

        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Fades the panel's CanvasGroup to opaque over 0.15 s. IsInitialized turns true only after
        /// every widget has been initialized.
        /// </summary>
        public void Initialize()
        {
            _infoWidget.Initialize();
            _playerTurretsCounter.Initialize();
            _enemyTurretsCounter.Initialize();

            GetComponent<CanvasGroup>().DOFade(1, .15f);
            _battleMenuAnimator.Initialize();
            IsInitialized = true;
        }

        public void SetFactions(IFaction playerFaction, IFaction enemyFaction)
        {
            _playerTurretsCounter.Faction = playerFaction;
            _enemyTurretsCounter.Faction = enemyFaction;
        }

        /// <summary>
        /// Passed to both counters without checking which side the turret belongs to.
        /// </summary>
        public void OnTurretDies(CharacterGameplayController turret)
        {
            _playerTurretsCounter.OnTurretDestroyed(turret);
            _enemyTurretsCounter.OnTurretDestroyed(turret);
        }

        /// <summary>
        /// Looks up the character by guid, logs an error and skips the bubble if it is missing.
        /// Otherwise it anchors the bubble at the character's body position on the canvas, shifted
        /// by offset.
        /// </summary>
        public void MakeCharacterTalk(int characterGuid, string localizationText,
            LocalizationSystem.ECategory category, float duration, Vector2 offset)
        {
            var characterView = _battleController.Characters.FindCharacterView(characterGuid);
            if (characterView == null)
            {
                Debug.LogError($"Unable to find character with id {characterGuid}. Not showing the message.");
                return;
            }

            Vector2 position = ConvertWorldToUiPoint(characterView.Body.position);
            _messageWidget.rectTransform().anchoredPosition = position + offset;
            _messageWidget.Show(localizationText, category, duration);
        }
        /// <summary>
        /// Finds the parent canvas on every call and projects the point with the player faction's
        /// camera.
        /// </summary>
        private Vector2 ConvertWorldToUiPoint(Vector3 worldPosition)
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            RectTransform canvasRect = canvas.rectTransform();
            Camera worldCamera = _battleController.PlayerFaction.Camera;

            return WorldToCanvas.WorldToCanvasPosition(
                canvasRect, worldCamera, worldPosition
            );
        }
    }
}
