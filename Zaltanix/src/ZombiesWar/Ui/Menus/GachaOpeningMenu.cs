/*
 * Runs the animated opening of a gacha box and the card-by-card reveal of its prizes, one batch at
 * a time. SetupGacha stores the gacha id, box key, context and finish callback and queues prize
 * batches. DoShow dequeues one batch, switches to the box camera and builds a DOTween sequence
 * that drops and opens the box, then places a pooled prize widget and effects in each container
 * slot. Once that sequence ends, card clicks from the message bus or background clicks reveal
 * cards, and the exit button appears when no card is hidden. Closing shows the next queued batch
 * or hides the menu and runs the finish callback, while CleanMenu returns widgets and effects to
 * their pools and removes listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaltanix.tutorial;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.Zombies.UI.Widgets.Gacha;
using Zaltanix.Zombies.Views.Gacha;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Ui.Widgets.Gacha;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// The required component guarantees that the GetComponent call in DoInitialize finds the prize
    /// widget pool.
    /// </summary>
    [RequireComponent(typeof(PooledByTypeController))]
    public class GachaOpeningMenu : ZombiesWarBasicMenu
    {
        [Header("References")]
        [SerializeField] private Transform[] _prizesContainers;
        [SerializeField] private Button _exitButton;
        [SerializeField] private Button _backgroundButton;
        [SerializeField] private Camera _boxCamera;
        [SerializeField] private Camera _globalCamera;
        [SerializeField] private PoolByType _boxPool;
        [SerializeField] private PoolByType _fxPool;
        [Header("Parameters")]
        [SerializeField] private float _startDelay;
        [SerializeField] private float _openBoxDelay;
        [SerializeField] private float _showPrizesDelay;
        [SerializeField] private float _betweenPrizesDelay;

        [SerializeField] private string _music;
        [SerializeField] private string _prizeAppearsSound;
        [SerializeField] private float _prizeAppearsPitch;

        private IMessageBus _messageBus;
        private GachaSystem _gachaSystem;

        private string _gachaId;
        private string _visualBox;
        private string _context;
        private Action _onFinishAction;

        private PooledByTypeController _prizeWidgetsPool;
        private IGachaPrizeWidget[] _prizeWidgets;
        private GachaBoxView _box;

        /// <summary>
        /// Each entry is one batch shown by one DoShow call; a further batch is shown only when the
        /// player closes the current one.
        /// </summary>
        private Queue<GachaPrizeModel[]> prizesQueue = new Queue<GachaPrizeModel[]>();
        
        private IEnumerable<string> _previousMusicClips;
        private IEnumerable<AudioSystem.EPlayMode> _previousModesClips;

        /// <summary>
        /// Stays false while the opening sequence plays, so clicks cannot reveal cards that have
        /// not appeared yet.
        /// </summary>
        private bool _canRevealPrizes;

        /// <summary>
        /// Tracks every effect taken from the effect pool, so CleanMenu can return each of them.
        /// </summary>
        private List<GameObject> _fxUsed;

        [Inject] private IAnalyticsProvider _analyticsProvider;

        [Inject]
        public void InjectDependencies(IMessageBus messageBus, GachaSystem gachaSystem, AudioSystem audioSystem)
        {
            _messageBus = messageBus;
            _gachaSystem = gachaSystem;
            _audioSystem = audioSystem;
        }

        /// <summary>
        /// Adds one batch to the existing queue, so calling it several times before showing stacks
        /// batches; id, box, context and callback are overwritten by the last call.
        /// </summary>
        public void SetupGacha(string id, GachaPrizeModel[] prizes, string visualBox, string context, Action onFinishAction = null)
        {
            _gachaId = id;
            prizesQueue.Enqueue(prizes);
            _visualBox = visualBox;
            _context = context;
            _onFinishAction = onFinishAction;
        }

        /// <summary>
        /// Replaces the queue with the caller's own instance, so DoShow and OnCloseButtonClick
        /// dequeue from that same object.
        /// </summary>
        public void SetupGacha(string id, Queue<GachaPrizeModel[]> prizes, string visualBox, string context, Action onFinishAction)
        {
            _gachaId = id;
            prizesQueue = prizes;
            _visualBox = visualBox;
            _context = context;
            _onFinishAction = onFinishAction;
        }

        protected override void DoShow()
        {
            _exitButton.onClick.AddListener(OnCloseButtonClick);
            _backgroundButton.onClick.AddListener(OnBackgroundClicked);

            _messageBus.Subscribe<GachaPrizeWidgetCardClickedEvent>(OnGachaPrizeCardClickedEvent);

            _globalCamera.gameObject.SetActive(false);
            _boxCamera.gameObject.SetActive(true);

            _canRevealPrizes = false;

            // Queue.Dequeue throws when the queue is empty, so a SetupGacha call must come before
            // each show.
            var prizes = prizesQueue.Dequeue();
            for (int i = 0; i < _prizesContainers.Length; i++)
            {
                // Only the first prizes.Length slots stay visible; for 2 prizes and 5 containers,
                // slots 0 and 1 are active and slots 2 to 4 are hidden.
                _prizesContainers[i].gameObject.SetActive(i < prizes.Length);
            }

            Sequence main = DOTween.Sequence();
            main.Append(CreateBoxAppearsSequence());
            main.AppendInterval(_showPrizesDelay);

            // Sized for the two effects each card starts with when it appears; reveal effects grow
            // the list past that.
            _fxUsed = new List<GameObject>(prizes.Length * 2);
            _prizeWidgets = new IGachaPrizeWidget[Mathf.Min(prizes.Length, _prizesContainers.Length)];
            // Each card step in CreateCardAppearsSequence already ends with _betweenPrizesDelay,
            // and another interval is appended here, so with a delay of 0.5 consecutive cards
            // appear 1 second apart.
            for (int i = 0; i < _prizeWidgets.Length; i++)
            {
                main.Append(CreateCardAppearsSequence(prizes[i], i, _prizesContainers[i]));
                main.AppendInterval(_betweenPrizesDelay);
            }
            
            main.AppendCallback(() => { _canRevealPrizes = true; });

            main.Play();
            // Hidden until RevealPrize finds no hidden card left.
            _exitButton.gameObject.SetActive(false);
            
            _messageBus.Notify(new TutorialMessageEvent(
                MESSAGE_EVENTS.OPEN_ISOMETRIC_GACHA));
        }

        public bool ShowMainBarOnHide { get; set; }

        protected override void DoHide()
        {
            _globalCamera.gameObject.SetActive(true);
            _boxCamera.gameObject.SetActive(false);
            // The callback is cleared after it runs, so it cannot fire twice for one setup.
            _onFinishAction?.Invoke();
            _onFinishAction = null;
            CleanMenu();
        }

        protected override void DoInitialize()
        {
            _prizeWidgetsPool = GetComponent<PooledByTypeController>();
            _boxPool.Initialize();
            _fxPool.Initialize();
        }

        /// <summary>
        /// Runs between batches and on hide. Effects go back to the pool before the pool is
        /// disposed, and the unsubscribe pairs with the Subscribe in DoShow.
        /// </summary>
        protected void CleanMenu()
        {
            _exitButton.onClick.RemoveListener(OnCloseButtonClick);
            _backgroundButton.onClick.RemoveListener(OnBackgroundClicked);

            foreach (var prizeWidget in _prizeWidgets)
            {
                _prizeWidgetsPool.FreeView(prizeWidget);
            }

            foreach (var fx in _fxUsed)
            {
                _fxPool.Free(fx);
            }
            _fxUsed.Clear();

            _fxPool.Dispose();
            _boxPool.Dispose();

            _messageBus.UnSubscribe<GachaPrizeWidgetCardClickedEvent>(OnGachaPrizeCardClickedEvent);
        }

        public override void OnCloseButtonClick()
        {
            // With batches left, the menu stays open and is rebuilt for the next batch instead of
            // hiding; the finish callback waits for the last batch.
            if (prizesQueue.Count > 0)
            {
                CleanMenu();
                DoShow();
            }
            else
            {
                DoHide();
                GoToLastMainMenu();
            }
            
            _messageBus.Notify(new TutorialMessageEvent(
                MESSAGE_EVENTS.CLOSE_CHOOSE_NO));
        }

        private Sequence CreateBoxAppearsSequence()
        {
            Sequence sequence = DOTween.Sequence();
            // The box is taken from the pool when the sequence reaches this step, not when it is
            // built. It starts inactive, and DropBox activates it after _startDelay.
            sequence.AppendCallback(() =>
            {
                GameObject boxObject = _boxPool.Provide(_visualBox);
                if (boxObject == null) return;

                _box = boxObject.GetComponent<GachaBoxView>();
                if (_box == null) return;

                _box.Initialize();
                _box.transform.localPosition = Vector3.zero;
                _box.gameObject.SetActive(false);
            });
            sequence.AppendInterval(_startDelay);
            sequence.AppendCallback(DropBox);
            sequence.AppendInterval(_openBoxDelay);
            sequence.AppendCallback(OpenBox);
            return sequence;
        }

        private Sequence CreateCardAppearsSequence(GachaPrizeModel prize, int index, Transform container)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() =>
            {
                var wid = ShowPrize(prize, container);
                _prizeWidgets[index] = wid;
                wid.GameObject.SetActive(true);

                //ShowElement
                ParticleSystem fxA = _fxPool.Provide("ShowElement").GetComponent<ParticleSystem>();
                fxA.transform.SetParent(container);
                fxA.transform.localPosition = Vector3.zero;
                fxA.Play();
                _fxUsed.Add(fxA.gameObject);

                //Prize Idle fx
                fxA =  _fxPool.Provide(wid.Rarity + "Idle").GetComponent<ParticleSystem>();
                fxA.transform.SetParent(container);
                fxA.transform.localPosition = Vector3.zero;
                fxA.Play();
                _fxUsed.Add(fxA.gameObject);

                //Prize appears sound
                float pitch = 1.0f + _prizeAppearsPitch * index;
                _audioSystem.Play(_prizeAppearsSound, pitch, AudioSystem.EPlayMode.NEW, AudioSystem.EPriority.HIGH);
            });

            sequence.AppendInterval(_betweenPrizesDelay);
            // Runs while the sequence is being built in DoShow, so the analytic for every prize in
            // the batch is sent at show time, before its card appears.
            SendPrizeReceivedAnalytic(prize);
            return sequence;
        }

        /// <summary>
        /// DropBox, OpenBox and ShakeBox do nothing when no GachaBoxView was found.
        /// </summary>
        private void DropBox()
        {
            if (_box == null) return;
            _box.gameObject.SetActive(true);
            _box.Drop();
        }

        private void OpenBox()
        {
            if (_box == null) return;
            _box.Open();
        }

        private void ShakeBox()
        {
            if (_box == null) return;
            _box.Shake();
        }

        /// <summary>
        /// The widget pool is keyed by the prize type's enum name. If the pooled object is not an
        /// IGachaPrizeWidget, the method returns null before touching the container.
        /// </summary>
        private IGachaPrizeWidget ShowPrize(GachaPrizeModel prize, Transform container)
        {
            var prizeType = prize.Type.ToString();
            var widget = _prizeWidgetsPool.Show(prizeType, prize) as IGachaPrizeWidget;

            if (widget == null) return null;

            container.gameObject.SetActive(true);
            widget.GameObject.transform.SetParent(container);
            widget.GameObject.transform.localPosition = Vector3.zero;
            return widget;
        }

        private Transform FindContainerForPrize(int index)
        {
            // Returns null for any index outside the container array instead of throwing.
            if (index < 0) return null;
            if (index >= _prizesContainers.Length) return null;
            return _prizesContainers[index];
        }

        private void RevealPrize(int prizeIndex)
        {
            // Out-of-range indices are ignored, which also covers the -1 passed in when no hidden
            // card remains.
            if (prizeIndex < 0) return;
            if (prizeIndex >= _prizeWidgets.Length) return;

            var widget = _prizeWidgets[prizeIndex];
            widget.Reveal();
            ShakeBox();

            //Prize Reveal fx
            var fx = _fxPool.Provide(widget.Rarity + "Reveal");
            if (fx != null)
            {
                ParticleSystem ps = fx.GetComponent<ParticleSystem>();
                // Parented to the widget's parent, which is the card's container set in ShowPrize.
                ps.transform.SetParent(widget.GameObject.transform.parent);
                ps.transform.localPosition = Vector3.zero;
                ps.Play();
                _fxUsed.Add(fx);
            }

            //Prize Spin fx
            fx = _fxPool.Provide(widget.Rarity + "Idle");
            if (fx != null)
            {
                ParticleSystem ps = fx.GetComponent<ParticleSystem>();
                ps.transform.SetParent(widget.GameObject.transform.parent);
                // Moved to the first child of the container, ahead of the card in sibling order.
                ps.transform.SetAsFirstSibling();
                ps.transform.localPosition = Vector3.zero;
                ps.Play();
                _fxUsed.Add(fx);
            }

            // The clip name is "Reveal" plus the resource id for resource widgets or the rarity
            // for character widgets; any other widget plays plain "Reveal".
            string str = "Reveal";
            ResourceGachaPrizeWidget resourceWid = widget as ResourceGachaPrizeWidget;
            CharacterGachaPrizeWidget characterWid = widget as CharacterGachaPrizeWidget;
            if (resourceWid != null)
                str += resourceWid.Model.ResourceId;
            else if (widget is CharacterGachaPrizeWidget)
                    str += characterWid.Model.Rarity;
            _audioSystem.Play(str);


            //Enable exit button if all cards are revealed
            var index = IndexOfFirstHiden();
            if (index == -1)
            {
                _exitButton.gameObject.SetActive(true);
            }
            
            _messageBus.Notify(new TutorialMessageEvent(
                MESSAGE_EVENTS.ON_PRIZE_REVEALED));
        }

        private bool IsRevealed(int prizeIndex)
        {
            if (prizeIndex < 0) return false;
            if (prizeIndex >= _prizeWidgets.Length) return false;
            return _prizeWidgets[prizeIndex].IsRevealed;
        }

        private int IndexOf(IGachaPrizeWidget prizeWidget)
        {
            for (int i = 0; i < _prizeWidgets.Length; i++)
            {
                if (_prizeWidgets[i] == prizeWidget) return i;
            }
            return -1;
        }

        /// <summary>
        /// Null slots are skipped; -1 means every present card is revealed.
        /// </summary>
        private int IndexOfFirstHiden()
        {
            for (int i = 0; i < _prizeWidgets.Length; i++)
            {
                if (_prizeWidgets[i] == null) continue;
                if (!_prizeWidgets[i].IsRevealed) return i;
            }
            return -1;
        }

        private void OnGachaPrizeCardClickedEvent(IMessageBusEvent eventData)
        {
            var evnt = eventData as GachaPrizeWidgetCardClickedEvent;
            if (evnt == null) return;

            if (!_canRevealPrizes) return;

            var prizeIndex = IndexOf(evnt.Widget);
            if (prizeIndex == -1) return;

            // Clicking a card that is already revealed reveals the first hidden card instead; if
            // none is hidden, -1 reaches RevealPrize and nothing happens.
            if (IsRevealed(prizeIndex))
            {
                prizeIndex = IndexOfFirstHiden();
            }

            RevealPrize(prizeIndex);
        }

        /// <summary>
        /// Reveals cards in slot order, one per click, once the opening sequence has finished.
        /// </summary>
        public void OnBackgroundClicked()
        {
            if (!_canRevealPrizes) return;

            int index = IndexOfFirstHiden();
            if (index == -1) return;

            RevealPrize(index);
        }

        /// <summary>
        /// Dispatch depends on the prize's runtime type; a prize of any other type sends no
        /// analytic.
        /// </summary>
        private void SendPrizeReceivedAnalytic(GachaPrizeModel prize)
        {
            ResourceGachaPrizeModel resourcePrize = prize as ResourceGachaPrizeModel;
            ItemGachaPrizeModel itemPrize = prize as ItemGachaPrizeModel;
            CharacterGachaPrizeModel characterPrize = prize as CharacterGachaPrizeModel;
            
            if (resourcePrize != null)
            {
                SendResourcePrizeAnalytic(resourcePrize);
            }
            else if (itemPrize != null)
            {
                SendItemPrizeAnalytic(itemPrize);
            }
            else if (characterPrize != null)
            {
                SendCharacterPrizeAnalytic(characterPrize);
            }
        }

        private void SendResourcePrizeAnalytic(ResourceGachaPrizeModel prize)
        {
            // One resource event per resource prize, tagged with the context and gacha id from the
            // last SetupGacha call.
            ResourceEvent evnt = new ResourceEvent(
                ResourceEvent.EType.GACHA,
                _context,
                _gachaId,
                prize.AmountDelta,
                prize.ResourceId);
            _analyticsProvider.SendEvent(evnt);
        }

        private void SendItemPrizeAnalytic(ItemGachaPrizeModel prize)
        {
            // Sends only for newly obtained items, and only when CompleteStep returns true for the
            // upgrade-or-unlock step.
            if (prize.IsNew && CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.UpgradeOrUnlock))
            {
                CoreLoopAnalyticHelper.SendAnalytic(_analyticsProvider);
            }
        }

        private void SendCharacterPrizeAnalytic(CharacterGachaPrizeModel prize)
        {
            // Same rule as for items: a character prize counts only when new and when CompleteStep
            // accepts the step.
            if (prize.IsNew && CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.UpgradeOrUnlock))
            {
                CoreLoopAnalyticHelper.SendAnalytic(_analyticsProvider);
            }
        }
    }
}
