/*
 * Shows one chest slot and reacts to its taps. Show looks at the ChestModel and picks one layout:
 * an empty slot, a chest not yet started, a chest being unlocked on a timer, a basic box being
 * unlocked with a video, or a chest ready to open. Each SetSlotAs method shows and hides objects,
 * switches particles and the background colour, sets the one button listener, and manages the
 * server-second subscription. RefreshTimer counts down during unlocking and Sake shakes a chest
 * that is ready. Taps send start, instant-open, finish or video-open requests to ChestSystem, and
 * a successful open empties the slot, shows the gacha menu and broadcasts ChestEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.ZombiesWar.Utils;
using zaltanix;
using zaltanix.chests;
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.controllers;
using zaltanix.tutorial;
using zaltanix.video;
using Zenject;

using View = Zaltanix.Frameworks.MVC.View<zaltanix.corebase.ChestModel>;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.Core.Game.Utils;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class ChestWidget : View
    {
        /// <summary>
        /// Static, so every ChestWidget shares it. While it is true, occupied slots hide the
        /// particles that invite the player to start unlocking.
        /// </summary>
        private static bool thereIsAnOpenedChest = false;

        [Inject]
        private IMessageBus bus;

        private ChestSystem _chestSystem;
        private GachaSystem _gachaSystem;
        private ServerTimeController _timeController;
        private IAssetProvider _assetProvider;
        private IMessageBus _messageBus;
        private ZombiesWarMenuProvider _menuProvider;
        private UserResourcesController _resourceController;
        private VideoAdSystem _videoAdSystem;

        [SerializeField]
        private Image _chestImage;
        [SerializeField]
        private TextMeshProUGUI _timerLabel;
        [SerializeField]
        private TextMeshProUGUI _timerLabelOpening;
        [SerializeField]
        private TextMeshProUGUI _timerLabelVideo;

        [SerializeField]
        private GameObject _openingObjectParent;
        [SerializeField]
        private GameObject _openingObjectParentWithVideo;

        [SerializeField]
        private GameObject _readyToOpenObjectParent;

        [SerializeField]
        private GameObject _chestObject;
        [SerializeField]
        private Button _chestButton;

        [SerializeField]
        private GameObject _blockedGameObject;
        [SerializeField]
        private TextMeshProUGUI _blockedTimeText;
        [SerializeField]
        private FormattedLocalizedLabel _arenaText;
        [SerializeField]
        private TextMeshProUGUI _gemsText;

        [SerializeField]
        private Image background;

        [SerializeField]
        private Color toOpenColor;
        [SerializeField]
        private Color normalColor;
        [SerializeField]
        private Color emptyColor;

        [SerializeField]
        private GameObject _empytState;

        // AnimationsPart
        [SerializeField]
        private ParticleSystem openParticles;
        [SerializeField]
        private ParticleSystem forOpenParticles;

        /// <summary>
        /// Captured at injection time. It is the world-space X reference for the arrow tween in
        /// SetSignal.
        /// </summary>
        private Vector3 signalStartPosition;

        private bool isFree;

        [SerializeField]
        private Ease easeCurve;

        /// <summary>
        /// Counts server-second events between shakes. With 4, the chest shakes on the 4th, 8th,
        /// 12th event and so on while it is ready to open.
        /// </summary>
        [SerializeField]
        private int TimeToSake = 4;
        [SerializeField]
        private int ShakePower = 25;
        /// <summary>
        /// No state change resets this counter, so the first shake after a slot becomes ready may
        /// come early.
        /// </summary>
        private int currentSakeTime = 0;
        [SerializeField]
        private Image signal;
        /// <summary>
        /// Stops SetSignal from restarting the arrow tween. CleanArrow clears it.
        /// </summary>
        private bool animatingSignal = false;

        /// <summary>
        /// Passed with every open request to ChestSystem and written into the debug logs.
        /// </summary>
        public string ChestSlotIndex { get; set; }
        public ChestModel Model { get; private set; }
        public SlotState State { get; private set; }

        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Only sets a flag, and repeated calls do nothing.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
        }

        [Inject]
        public void InjectDependencies(ChestSystem chestSystem, ServerTimeController serverTimeController, GachaSystem gachaSystem, IAssetProvider assetProvider, IMessageBus messageBus, ZombiesWarMenuProvider menuController, UserResourcesController resourceController, VideoAdSystem _videoAdSystem)
        {
            _chestSystem = chestSystem;
            _timeController = serverTimeController;
            _assetProvider = assetProvider;
            _messageBus = messageBus;
            _menuProvider = menuController;
            _gachaSystem = gachaSystem;
            _resourceController = resourceController;
            this._videoAdSystem = _videoAdSystem;
            // Reads the signal's world position here, so the signal reference must be assigned in
            // the inspector.
            signalStartPosition = signal.transform.position;
        }

        public void SetAnOpenedChest(bool openedChest)
        {
            // Changes the shared flag for all widgets. Each widget applies it the next time it
            // enters the occupied layout.
            thereIsAnOpenedChest = openedChest;
        }

        public bool IsFree
        {
            get
            {
                return this.isFree;
            }
        }

        public bool Is1Hour()
        {
            // Compares the template id exactly, while Show checks data.templateId with Contains.
            return this.Model.template.id.Equals("BASIC_BOX");
        }

        protected override void Show(ChestModel model)
        {
            // Drops any countdown left from the previous model, so showing the slot again cannot
            // leave two RefreshTimer subscriptions. The SetSlotAs methods handle the Sake
            // subscription.
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            _chestObject.SetActive(false);
            _openingObjectParent.SetActive(false);
            _readyToOpenObjectParent.SetActive(false);
            _blockedGameObject.SetActive(false);
            forOpenParticles.gameObject.SetActive(false);
            openParticles.gameObject.SetActive(false);
            CleanArrow();

            Initialize();
            // Restores the default timer label, because the video layout swaps _timerLabel to the
            // video label.
            _timerLabel = _timerLabelOpening;
            this.Model = model;
            // A null model means the slot holds no chest.
            if (model == null)
            {
                Debug.Log("#chest widget# id = " + ChestSlotIndex + " is null. So free slot");
                SetSlotAsFree();
                State = SlotState.free;
            }
            else if (model.data.isOpening)
            {
                if (model.data.templateId.Contains("BASIC_BOX"))
                {
                    // Any opening chest whose templateId contains BASIC_BOX is unlocked with a
                    // video instead of gems.
                    SetSlotAsUnlockingWithVideo(model);
                    // Overwrites the unlocking state that SetSlotAsUnlockingWithVideo set, so
                    // State reads free for this layout.
                    State = SlotState.free;
                }
                else
                {
                    Debug.Log("#chest widget# id = " + ChestSlotIndex + " is opening. So timer up");
                    // Set first: a timer already run out switches the slot to prepared.
                    State = SlotState.unlocking;
                    SetSlotAsUnlocking(model);
                }

            }
            else if (_chestSystem.IsReadyToBeOpened(model))
            {
                Debug.Log("#chest widget# id = " + ChestSlotIndex + " is prepared to be opened");
                SetSlotAsPreparedToOpen(model);
                State = SlotState.preparedToOpen;
            }
            else
            {
                Debug.Log("#chest widget# id = " + ChestSlotIndex + " is occupied but has not started");
                SetSlotAsOccupied(model);
                State = SlotState.occupied;
            }
        }

        private void CleanArrow()
        {
            animatingSignal = false;
            // Kills the tween without completing it, so the arrow keeps its current offset until
            // SetSignal runs again.
            signal.transform.DOKill();
            signal.gameObject.SetActive(false);
        }

        private void SetSlotAsFree()
        {
            CleanArrow();
            isFree = true;
            State = SlotState.free;

            _openingObjectParentWithVideo.gameObject.SetActive(false);
            forOpenParticles.gameObject.SetActive(false);
            openParticles.gameObject.SetActive(false);

            // Particles are stopped as well as hidden, so they start fresh when they are turned on
            // again.
            openParticles.Stop();
            forOpenParticles.Stop();
            background.color = emptyColor;

            _empytState.SetActive(true);

            _chestObject.SetActive(false);
            _openingObjectParent.SetActive(false);
            _readyToOpenObjectParent.SetActive(false);
            _blockedGameObject.SetActive(false);
            // With no listener, tapping an empty slot does nothing.
            _chestButton.onClick.RemoveAllListeners();
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
        }

        private void SetSlotAsOccupied(ChestModel model)
        {
            CleanArrow();
            isFree = false;
            State = SlotState.occupied;

            _openingObjectParentWithVideo.gameObject.SetActive(false);
            // Reads the shared static flag set through SetAnOpenedChest.
            if (ChestWidget.thereIsAnOpenedChest)
            {
                forOpenParticles.gameObject.SetActive(false);
                openParticles.gameObject.SetActive(false);
                forOpenParticles.Stop();
                openParticles.Stop();
            }
            else
            {
                forOpenParticles.gameObject.SetActive(true);
                openParticles.gameObject.SetActive(false);
                forOpenParticles.Play();
                openParticles.Stop();
            }

            SetImageChest(model.template.icon);

            _chestImage.color = Color.white;
            _chestObject.SetActive(true);
            _blockedGameObject.SetActive(true);
            _empytState.SetActive(false);

            background.color = toOpenColor;

            _openingObjectParent.SetActive(false);
            _readyToOpenObjectParent.SetActive(false);

            // Shows the template's full unlock time, because no timer has started yet.
            _blockedTimeText.text = model.template.time_to_open.ToShortReadableTime();

            // Splits the arena id on underscores and localizes the second part, so "x_y" localizes
            // "y". An id with no underscore throws here.
            var s = model.data.arena.Split('_');
            _arenaText.Localize(s[1]);

            _chestButton.onClick.RemoveAllListeners();
            // Tapping a chest that has not started either starts its timer or offers to open it
            // for gems, depending on StartUnlockingChest.
            _chestButton.onClick.AddListener(StartUnlockingChest);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
        }

        private void SetSlotAsUnlocking(ChestModel model)
        {
            CleanArrow();
            isFree = false;
            State = SlotState.unlocking;

            _openingObjectParentWithVideo.gameObject.SetActive(false);
            forOpenParticles.gameObject.SetActive(false);
            openParticles.gameObject.SetActive(true);
            forOpenParticles.Stop();
            openParticles.Play();

            SetImageChest(model.template.icon);

            _chestImage.color = Color.white;
            _chestObject.SetActive(true);

            _openingObjectParent.SetActive(true);
            _empytState.SetActive(false);
            _readyToOpenObjectParent.SetActive(false);
            _blockedGameObject.SetActive(false);

            background.color = normalColor;
            _chestButton.onClick.RemoveAllListeners();
            // Tapping during a timed unlock offers to finish it at once for gems.
            _chestButton.onClick.AddListener(AskOpenChestInmediatly);

            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            // Show has already unsubscribed RefreshTimer, so this leaves one subscription.
            _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);

            // Fills the labels at once instead of waiting for the next server second. If the time
            // has already run out, this moves the slot straight to the ready layout.
            RefreshTimer(null);

            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.CLICK_ON_CHEST));
        }

        private void SetSlotAsUnlockingWithVideo(ChestModel model)
        {
            CleanArrow();
            isFree = false;
            State = SlotState.unlocking;
            // From here on, RefreshTimer writes into the video layout's label.
            _timerLabel = _timerLabelVideo;

            _openingObjectParentWithVideo.gameObject.SetActive(true);
            forOpenParticles.gameObject.SetActive(false);
            openParticles.gameObject.SetActive(true);
            forOpenParticles.Stop();
            openParticles.Play();

            SetImageChest(model.template.icon);

            _chestImage.color = Color.white;
            _chestObject.SetActive(true);

            _openingObjectParent.SetActive(false);
            _empytState.SetActive(false);
            _readyToOpenObjectParent.SetActive(false);
            _blockedGameObject.SetActive(false);

            background.color = normalColor;
            _chestButton.onClick.RemoveAllListeners();
            // Tapping here plays a video ad instead of asking for gems.
            _chestButton.onClick.AddListener(OnWatchVideo);

            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);

            RefreshTimer(null);

            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.CLICK_ON_CHEST));
        }

        private void SetSlotAsPreparedToOpen(ChestModel model)
        {
            CleanArrow();
            State = SlotState.preparedToOpen;
            isFree = false;

            _openingObjectParentWithVideo.gameObject.SetActive(false);
            forOpenParticles.gameObject.SetActive(true);
            openParticles.gameObject.SetActive(false);
            forOpenParticles.Play();
            openParticles.Stop();

            SetImageChest(model.template.icon);

            _chestImage.color = Color.white;
            _chestObject.SetActive(true);


            _empytState.SetActive(false);
            _openingObjectParent.SetActive(false);
            _readyToOpenObjectParent.SetActive(false);
            _blockedGameObject.SetActive(false);

            background.color = toOpenColor;

            _readyToOpenObjectParent.SetActive(true);

            _chestButton.onClick.RemoveAllListeners();
            _chestButton.onClick.AddListener(OpenChest);
            // Ends the countdown. When this runs from inside RefreshTimer, that handler stops
            // receiving further seconds.
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            // Unsubscribing first keeps a single Sake subscription if this layout is applied
            // again.
            _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(Sake);

            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.CLAIM_AVAILABLE_CHEST));
        }

        private void Sake(IMessageBusEvent obj)
        {
            currentSakeTime++;
            if (currentSakeTime >= TimeToSake)
            {
                currentSakeTime = 0;
                _chestImage.DOKill();

                // Shakes about the Z axis by up to ShakePower degrees for 1 second, with vibrato
                // 10 and randomness 90, and fades the shake out.
                _chestImage.transform.DOShakeRotation(1f, new Vector3(0, 0, ShakePower), 10, 90, true).SetEase(easeCurve);
            }
        }

        private void RefreshTimer(IMessageBusEvent busEvent)
        {
            // Remaining time is the model's finish time minus the server clock, so a finish time
            // 90 s ahead gives 90 s.
            TimeSpan currentTime = this.Model.data.finishOpenTime - _timeController.GetServerTime();

            if (currentTime.TotalSeconds <= 0)
            {
                // This swaps the slot to the ready layout and unsubscribes this handler.
                SetSlotAsPreparedToOpen(this.Model);
            }
            else
            {
                // currentTime is passed by ref, so the timer label shows the value as it stands
                // after the price call.
                this._gemsText.text = _chestSystem.GetOpenInstantlyPriceQuantity(this.Model, ref currentTime).ToString();
                _timerLabel.text = currentTime.ToShortReadableTime();
            }
        }

        private void SetImageChest(string name)
        {
            // Loads the sprite from the asset provider, using the template's icon name.
            _chestImage.sprite = _assetProvider.ProvideResourceByName<Sprite>(name);
        }

        public void OpenChest()
        {
            CleanArrow();
            _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
            // The loading menu stays up until OnOpenSucceed or OnError hides it.
            _chestSystem.FinishOpen(this.Model.Id, this.ChestSlotIndex, OnOpenSucceed, OnError);
            // The tutorial is told when the request is sent, before any reply.
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.OPEN_CHEST));
        }

        public void StartUnlockingChest()
        {
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.CLICK_ON_CHEST));

            // With no chest opening, this starts a timed unlock. Otherwise this chest is offered
            // for an instant open that costs gems.
            int quantity = _chestSystem.GetChestOpeningCount();
            if (quantity == 0)
            {
                // On success this only broadcasts ChestEvent, and this widget's layout is not
                // changed here.
                _chestSystem.StartOpen(this.Model.Id, () => { _messageBus.Notify(new ChestEvent()); }, OnError);
            }
            else
            {
                // The zero TimeSpan is passed by ref just to get the gem price for an instant
                // open.
                TimeSpan time = default(TimeSpan);
                quantity = _chestSystem.GetOpenInstantlyPriceQuantity(this.Model, ref time);
                _menuProvider.ShowDialogPopup("UI_OPEN_INMEDIATLY", () =>
                {
                    // CheckResource gets the gem amount and the action that sends the open
                    // request.
                    _resourceController.CheckResource("gems", quantity, () =>
                    {
                        _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
                        // Uses OpenInstantly for a chest that has not started, while
                        // AskOpenChestInmediatly uses FinishOpenInstantly for one that is
                        // unlocking.
                        _chestSystem.OpenInstantly(this.Model.Id, this.ChestSlotIndex, OnOpenSucceed, OnError);
                    });

                }, null, EResource.Gems, quantity, "ACCEPT", "CANCEL");

            }
        }

        private void AskOpenChestInmediatly()
        {
            TimeSpan time = default(TimeSpan);
            int quantity = _chestSystem.GetOpenInstantlyPriceQuantity(this.Model, ref time);
            _menuProvider.ShowDialogPopup("UI_OPEN_INMEDIATLY", () =>
            {
                _resourceController.CheckResource("gems", quantity, () =>
                {
                    _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
                    _chestSystem.FinishOpenInstantly(this.Model.Id, this.ChestSlotIndex, OnOpenSucceed, OnError);
                });

            }, null, EResource.Gems, quantity, "ACCEPT", "CANCEL");
        }

        private void OnWatchVideo()
        {
            _videoAdSystem.ShowVideo(string.Empty, delegate (bool viewed)
            {
                // In the editor the open request is sent even if the video was not watched. If it
                // was not watched elsewhere, nothing happens.
                if (viewed || Application.isEditor)
                {
                    _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
                    _chestSystem.OpenWithVideo(this.Model.Id, this.ChestSlotIndex, OnOpenSucceed, OnError);
                }
            });
        }

        /// <summary>
        /// The slot is emptied before the menu opens. SetSlotAsFree leaves Model set, so
        /// OpenChestMenu can still read the chest id and template.
        /// </summary>
        private void OnOpenSucceed(GachaPrizesModel[] prizes)
        {
            _menuProvider.HideLoadingMenu();
            CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.ClaimChest);
            // Builds a debug line with the prize count and, for each prize, its created item and
            // character ids, json and value.
            string p = "#test chest# Nº Items: " + prizes.Length + "\n";
            foreach (var gacha in prizes)
            {
                foreach (var iId in gacha.items_created)
                {
                    p += iId;
                }

                foreach (var cId in gacha.characters_created)
                {
                    p += cId;
                }

                p += " " + gacha.json + " " + gacha.value + "\n";
            }
            Debug.Log(p);
            this.SetSlotAsFree();
            this.OpenChestMenu(prizes);

            _messageBus.Notify(new ChestEvent());
        }

        private void OpenChestMenu(GachaPrizesModel[] prizes)
        {
            // If the menu provider returns something that is not a GachaOpeningMenu, no prize menu
            // is shown.
            GachaOpeningMenu menu = _menuProvider.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.Gacha) as GachaOpeningMenu;
            if (menu != null)
            {
                // Converts the legacy prizes for the gacha menu, which gets the chest id, template
                // id and a CHEST_WIDGET source tag.
                menu.SetupGacha(this.Model.Id, _gachaSystem.ConvertFromLegacy(prizes), this.Model.template.id, "CHEST_WIDGET");
                this._menuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.Gacha, true);
            }
        }

        private void OnError(int error)
        {
            _menuProvider.HideLoadingMenu();
            // Only the loading menu is hidden, so the slot keeps its current layout after a failed
            // call.
            Debug.LogError("Error detecte on chest call. Error nº " + error);
        }

        public void SetSignal()
        {

            if (!animatingSignal)
            {
                animatingSignal = true;
                signal.gameObject.SetActive(true);
                signal.transform.DOKill(true);
                // Completes any old tween first, then moves the arrow back and forth in world X,
                // from its current spot to one unit right of its start position, every 0.5 s
                // forever. It runs once until CleanArrow clears the flag.
                signal.transform.DOMoveX(signalStartPosition.x + 1.0f, 0.5f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo);
            }

        }
    }
}
