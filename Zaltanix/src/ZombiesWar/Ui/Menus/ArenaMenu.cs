/*
 * Runs the arena selection screen. The player swipes or taps the arrows to slide between arena
 * backgrounds, and pressing play snaps the carousel back to the user's arena and hides the
 * controls. It then starts a scripted bot battle for an unfinished gameplay tutorial, or
 * configures BattleData and begins real matchmaking. The static currentArenaIndex is shared by the
 * swipe handlers, the arrow logic and the search routine, and the doingAnimationL/R counters block
 * opposite swipes until WaitAndMove finishes. OnMatchCreated, OnRivalFound and OnCancelled arm or
 * stop the search timeout and restore the idle layout.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.corebase;
using zaltanix.corebase.user;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix.coreserver.calls;
using ZombiesWar.Systems.Tutorial;
using UnityEngine.UI;
using DG.Tweening;
using zaltanix.tutorial;
using HedgehogTeam.EasyTouch;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public partial class ArenaMenu : ZombiesWarBasicMenu
    {
        private ZombiesWarUserController _userController;
        private IGameStaticModel _gameStaticModel;
        private Base.ZombiesWarGameDynamicModel _dynamicModel;
        private BattleData _battleConfig;
        [Inject]
        private IMessageBus bus;
        [Inject]
        private IAnalyticsProvider _analytics;
        [Inject]
        private ZombiesWarMenuProvider menuProvider;
        private TutorialSystem _tutorialSystem;
        private CallFactory _callFactory;
        private AudioSystem _audioSystem;

        /// <summary>
        /// Static, so the value outlives any one menu instance and SetForzedArenaIndex can read it.
        /// ShowBasicItems overwrites it from the user's arena variant on each show, and
        /// ShowHideArrows clamps it into 0..arenasBackground.Count-1.
        /// </summary>
        private static int currentArenaIndex;

        [SerializeField]
        private GameObject leftButton;

        [SerializeField]
        private GameObject rightButton;

        [SerializeField]
        private Button _closeButton;

        /// <summary>
        /// OnRightButtonClick bounds the index by this list's count but also indexes arenas with
        /// it, so arenas needs at least as many entries as this list.
        /// </summary>
        [SerializeField]
        private List<Transform> arenasBackground = new List<Transform>();

        /// <summary>
        /// Entry i is bound to the static arena "ARENA_" + (i + 1), so entry 0 shows ARENA_1.
        /// </summary>
        [SerializeField]
        private List<ArenaWidget> arenas = new List<ArenaWidget>();

        [SerializeField]
        private Button playArenaButton;

        [SerializeField]
        private Button CancelArenaButton;

        [SerializeField]
        private Button RankingButton;
        /// <summary>
        /// Hidden at once on show and faded in while searching. Its LocalizedLabel switches from
        /// SEARCHING_RIVALS to RIVAL_FOUND.
        /// </summary>
        [SerializeField]
        private CanvasGroup searchingRivalsLabel;
        [Header("Audio")]
        [SerializeField]
        private string _onSwipeSound;


        /// <summary>
        /// Resting x of each arrow, captured in DoInitialize. ShowHideArrows snaps the arrows back
        /// here before starting their bobbing tween.
        /// </summary>
        private float startLPosition;
        private float startRPosition;
        /// <summary>
        /// Off-screen backgrounds wait at x = -10 (left) or x = +10 (right), and every slide and
        /// fade lasts 0.55 s.
        /// </summary>
        private float duration = 0.55f;
        private float positionToMove = 10f;
        /// <summary>
        /// Counts of left and right slides still running. A normal click in one direction is
        /// ignored while the other direction's count is above zero, and each slide holds its count
        /// for 0.1 + 0.55 + 0.2 = 0.85 s.
        /// </summary>
        private int doingAnimationL;
        private int doingAnimationR;
        private int searchIteration;

        [Inject]
        public void InjectDependencies(ZombiesWarUserController userController,
                                        [Inject(Id = "localplayer")]Base.ZombiesWarGameDynamicModel dynamicModel,
                                        IGameStaticModel gameStaticModel,
                                        BattleData battleConfig,
                                        TutorialSystem tutorialSystem,
                                        CallFactory callFactory,
                                        AudioSystem audioSystem)
        {
            _userController = userController;
            _gameStaticModel = gameStaticModel;
            _dynamicModel = dynamicModel;
            _battleConfig = battleConfig;
            _tutorialSystem = tutorialSystem;
            _callFactory = callFactory;
            _audioSystem = audioSystem;
        }
        /// <summary>
        /// Stopping before starting leaves only one pending timer, so the search is cancelled 3 to
        /// 4 s after the latest call. Unity's string-based StopCoroutine only stops coroutines
        /// started by name, which is why both calls use the string.
        /// </summary>
        public void OnMatchCreated()
        {
            StopCoroutine("SearchRivalTimeout");
            StartCoroutine("SearchRivalTimeout");
        }


        /// <summary>
        /// Listeners are cleared first so repeated initialization does not stack GoToLastMainMenu
        /// handlers. The arrow positions are read before ShowBasicItems because ShowHideArrows
        /// moves the arrows relative to them.
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
            startLPosition = leftButton.transform.position.x;
            startRPosition = rightButton.transform.position.x;

            ShowBasicItems();
        }


        /// <summary>
        /// One-shot override. When it is not -1, the next ShowBasicItems uses it instead of the
        /// user's arena variant and resets it to -1. SetForzedArenaIndex copies the arena being
        /// browsed, so that arena reappears on the next show.
        /// </summary>
        private static int forzedArenaIndex = -1;
        public static void SetForzedArenaIndex()
        {
            forzedArenaIndex = currentArenaIndex;
        }

        /// <summary>
        /// Restores the idle layout. Only the arena at currentArenaIndex gets interactive cards.
        /// </summary>
        private void ShowBasicItems()
        {
            currentArenaIndex = _userController.GetCurrentArenaVariant();

            if (forzedArenaIndex != -1)
            {
                currentArenaIndex = forzedArenaIndex;
                forzedArenaIndex = -1;
            }


            playArenaButton.gameObject.SetActive(true);
            RankingButton.gameObject.SetActive(true);
            CancelArenaButton.gameObject.SetActive(false);
            _closeButton.gameObject.SetActive(true);

            // A zero-duration fade applies immediately, so the label is hidden with no animation.
            searchingRivalsLabel.DOFade(0, 0);

            for (int i = 0; i < arenas.Count; i++)
            {
                arenas[i].ShowCards(true);
                arenas[i].SetCardsInteractive(i == currentArenaIndex);
            }

            // ShowHideArrows may clamp the index, and InitializeArenas then lays the backgrounds
            // out around the clamped value.
            ShowHideArrows();
            InitializeArenas();
        }

        protected override void DoShow()
        {
            base.DoShow();

            // Zeroed so a slide still counted from an earlier showing cannot block the arrow
            // buttons now.
            doingAnimationL = 0;
            doingAnimationR = 0;

            ShowBasicItems();
            // Removing before adding keeps a single handler on the static EasyTouch event even if
            // DoShow runs twice without DoHide. UI compatibility stays off while browsing and is
            // turned back on by DoHide and by PrepareInterfaceToSearch.
            EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
            EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
            EasyTouch.SetUICompatibily(false);
            // Stops a timeout left over from an earlier search so it cannot cancel a search
            // started after this show.
            StopCoroutine("SearchRivalTimeout");

            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.FIRST_ARENA_MENU_OPENED));
        }

        protected override void DoHide()
        {
            base.DoHide();
            EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
            EasyTouch.SetUICompatibily(true);
        }

        public void OnRightButtonClick()
        {
            OnRightButtonClick(false);
        }

        /// <summary>
        /// Slides the current background out to the left and brings the next one in from the right.
        /// Without inmediate the click is ignored while a left slide is counted. For example, at
        /// index 1 of 3, background 1 tweens to x = -10 and fades out, the index becomes 2,
        /// background 2 jumps to x = +10, and WaitAndMove centers it after 0.1 s.
        /// </summary>
        public void OnRightButtonClick(bool inmediate)
        {
            if (currentArenaIndex < arenasBackground.Count - 1)
            {
                if (inmediate || doingAnimationL == 0)
                {
                    doingAnimationR++;
                    arenas[currentArenaIndex].SetCardsInteractive(false);
                    
                    // Kills the incoming tween WaitAndMove may still be running on this
                    // background, so it does not fight the outgoing move.
                    arenasBackground[currentArenaIndex].DOKill();
                    arenasBackground[currentArenaIndex].DOMoveX(-positionToMove, duration);
                    arenasBackground[currentArenaIndex].GetComponent<CanvasGroup>().DOFade(0, duration);

                    currentArenaIndex++;
                    arenas[currentArenaIndex].SetCardsInteractive(true);

                    // Placed instantly at the right edge so it always enters from the right,
                    // wherever earlier tweens left it.
                    arenasBackground[currentArenaIndex].position = new Vector2(positionToMove, arenasBackground[currentArenaIndex].position.y);

                    StartCoroutine(WaitAndMove(currentArenaIndex, true));

                    ShowHideArrows();
                    _audioSystem.Play(_onSwipeSound);
                }
            }
        }

        public void OnLeftButtonClick()
        {
            OnLeftButtonClick(false);
        }

        /// <summary>
        /// Mirror of OnRightButtonClick. The current background leaves to x = +10, and the previous
        /// one jumps to x = -10 before WaitAndMove centers it. Without inmediate the click waits
        /// until no right slide is counted.
        /// </summary>
        public void OnLeftButtonClick(bool inmediate)
        {
            if (currentArenaIndex > 0)
            {
                if (inmediate || doingAnimationR == 0)
                {
                    doingAnimationL++;

                    arenas[currentArenaIndex].SetCardsInteractive(false);

                    arenasBackground[currentArenaIndex].DOKill();
                    arenasBackground[currentArenaIndex].DOMoveX(positionToMove, duration);
                    arenasBackground[currentArenaIndex].GetComponent<CanvasGroup>().DOFade(0, duration);

                    currentArenaIndex--;
                    arenas[currentArenaIndex].SetCardsInteractive(true);

                    arenasBackground[currentArenaIndex].position = new Vector2(-positionToMove, arenasBackground[currentArenaIndex].position.y);

                    StartCoroutine(WaitAndMove(currentArenaIndex, false));

                    ShowHideArrows();
                    _audioSystem.Play(_onSwipeSound);
                }
            }
        }

        /// <summary>
        /// After 0.1 s, moves the background at index to x = 0 and fades it fully in. After a
        /// further duration + 0.2 s it decrements the counter for the direction. This is the only
        /// place either counter goes down, so if the coroutine stops early the counter stays raised
        /// until DoShow zeroes it.
        /// </summary>
        private IEnumerator WaitAndMove(int index, bool right)
        {
            yield return new WaitForSeconds(0.1f);
            arenasBackground[index].DOKill();
            arenasBackground[index].DOMoveX(0, duration);
            arenasBackground[index].GetComponent<CanvasGroup>().DOFade(1, duration);

            yield return new WaitForSeconds(duration + 0.2f);

            if (right)
            {
                doingAnimationR--;
            }
            else
            {
                doingAnimationL--;
            }
        }

        /// <summary>
        /// Clamps the index to the valid range and hides the arrow at each end. A visible arrow is
        /// snapped to its resting x and then loops 0.15 units outward and back every 0.7 s. DOKill
        /// first keeps repeated calls from stacking loops.
        /// </summary>
        private void ShowHideArrows()
        {
            if (currentArenaIndex <= 0)
            {
                currentArenaIndex = 0;
                leftButton.SetActive(false);
            }
            else
            {
                leftButton.SetActive(true);
                var pos = leftButton.transform.position;
                pos.x = startLPosition;
                leftButton.transform.position = pos;
                leftButton.transform.DOKill();
                leftButton.transform.DOMoveX(startLPosition - 0.15f, 0.7f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            }

            if (currentArenaIndex >= arenasBackground.Count - 1)
            {
                currentArenaIndex = arenasBackground.Count - 1;
                rightButton.SetActive(false);
            }
            else
            {
                rightButton.SetActive(true);
                var pos = rightButton.transform.position;
                pos.x = startRPosition;
                rightButton.transform.position = pos;
                rightButton.transform.DOKill();
                rightButton.transform.DOMoveX(startRPosition + 0.15f, 0.7f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            }
        }

        /// <summary>
        /// Lays out every background relative to the current index. Earlier ones go to x = -10 and
        /// later ones to x = +10, both transparent, and the current one goes to x = 0 fully opaque.
        /// All of them take the current background's y, and the zero-duration fades apply at once.
        /// </summary>
        private void InitializeArenas()
        {
            for (int i = 0; i < arenasBackground.Count; i++)
            {
                if (i < currentArenaIndex)
                {
                    arenasBackground[i].position = new Vector2(-positionToMove, arenasBackground[currentArenaIndex].position.y);
                    arenasBackground[i].GetComponent<CanvasGroup>().DOFade(0, 0);
                }
                else if (i == currentArenaIndex)
                {
                    arenasBackground[i].position = new Vector2(0, arenasBackground[currentArenaIndex].position.y);
                    arenasBackground[i].GetComponent<CanvasGroup>().DOFade(1, 0);
                }
                else if (i > currentArenaIndex)
                {
                    arenasBackground[i].position = new Vector2(positionToMove, arenasBackground[currentArenaIndex].position.y);
                    arenasBackground[i].GetComponent<CanvasGroup>().DOFade(0, 0);
                }
            }

            for (int i = 0; i < arenas.Count; i++)
            {
                arenas[i].Setup(_gameStaticModel.GetArena("ARENA_" + (i + 1)));
            }
        }

        /// <summary>
        /// The tutorial notification is sent right away, before the coroutine's first end-of-frame
        /// wait has resolved.
        /// </summary>
        public void PlayNetwork()
        {
            Debug.LogError("PLAYNETWORK! :D");

            // The event name ends in the user's arena variant, e.g. PVP:PLAY:2 for variant 2, not
            // in the arena being browsed.
            _analytics.SendEvent(new DesignEvent("PVP:PLAY:"+_userController.GetCurrentArenaVariant()));          
            
            StartCoroutine(PrepareInterfaceToSearch());
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.FIRST_SEARCH_STARTED));
        }

        public void ShowCancelButton()
        {
            CancelArenaButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Locks the screen, then steps the carousel one arena every 0.2 s with inmediate clicks
        /// until it shows the user's arena variant. For example, browsing index 0 with variant 2
        /// takes two right steps, 0.4 s. Then it shows the searching label and picks a path: the
        /// second tutorial if it is incomplete, else the third, else matchmaking.
        /// </summary>
        private IEnumerator PrepareInterfaceToSearch()
        {
            yield return new WaitForEndOfFrame();
            EasyTouch.SetUICompatibily(true);
            _closeButton.gameObject.SetActive(false);
            // Disabled while the carousel moves. It is re-enabled just before being hidden, so it
            // is clickable when CancelRoutine shows it again.
            playArenaButton.interactable = false;
            RankingButton.gameObject.SetActive(false);
            ZombiesWarMenuProvider.Instance.HideMainBar();

            for (int i = 0; i < arenas.Count; i++)
            {
                arenas[i].HideCards();
            }
            leftButton.gameObject.SetActive(false);
            rightButton.gameObject.SetActive(false);

            while (currentArenaIndex != _userController.GetCurrentArenaVariant())
            {

                if (currentArenaIndex > _userController.GetCurrentArenaVariant())
                {
                    OnLeftButtonClick(true);
                }
                else
                {
                    OnRightButtonClick(true);
                }

                // The click handlers call ShowHideArrows, which can reactivate the arrows, so they
                // are hidden again after every step.
                leftButton.gameObject.SetActive(false);
                rightButton.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.2f);
            }

            searchingRivalsLabel.GetComponent<LocalizedLabel>().SetKeyAndLocalize("SEARCHING_RIVALS");

            yield return new WaitForEndOfFrame();

            searchingRivalsLabel.DOFade(1, 0.2f);
            yield return new WaitForSeconds(0.2f);

            playArenaButton.interactable = true;
            playArenaButton.gameObject.SetActive(false);

            // The second tutorial is checked first, so the third can only start once the second is
            // completed.
            if (HasToStartSecondGameplayTutorial())
            {
                StartSecondGameplayTutorial();
            }
            else if (HasToStartThirdGameplayTutorial())
            {
                StartThirdGameplayTutorial();
            }
            else
            {
                StartMatchmaking();
            }
        }

        private bool HasToStartSecondGameplayTutorial()
        {
            return !_tutorialSystem.IsCompleted(ETutorial.SecondGameplay);
        }

        /// <summary>
        /// Reset clears any earlier battle settings before the scripted bot battle with a forced
        /// win is configured. Matchmaking starts right after the server call is issued, without
        /// waiting for its reply.
        /// </summary>
        private void StartSecondGameplayTutorial()
        {
            _battleConfig.Reset();
            _battleConfig.MySide = 0;

            _battleConfig.levelPrefab = "ThirdTutorialController";
            _battleConfig.Scenario = "BattleZone1";
            _battleConfig.IsOnline = true;
            _battleConfig.IsEnemyRemotePlayer = false;
            _battleConfig.ForceBot = true;
            _battleConfig.IsResultForced = true;
            _battleConfig.ForcedResult = BattleData.ResultType.Win;
            UserModel userModel = _userController.View.Model;

            // The returned lastBattleToken is stored only when the success callback runs. The
            // failure callback does nothing, leaving the token as Reset left it.
            var call = _callFactory.Create<CallBattleStartSolo>();
            call.Elo = 1200;
            call.Call((rq) =>
            {
                CallBattleStartSolo crq = rq as CallBattleStartSolo;
                _battleConfig.LastBattleToken = crq.lastBattleToken;
            }, (rq) => { }
            );

            MultiplayerMachine.instance.StartMatchmaking(new MultiplayerPlayerData(userModel.id_user,
                                                                                    userModel.nick.Value,
                                                                                    userModel.elo.Value,
                                                                                    userModel.clanName,
                                                                                    _userController.GetUserCurrentLevel(), userModel.clanVisuals));
        }

        private bool HasToStartThirdGameplayTutorial()
        {
            return !_tutorialSystem.IsCompleted(ETutorial.ThirdGameplay);
        }

        /// <summary>
        /// Same flow as StartSecondGameplayTutorial, differing only in the level prefab name.
        /// </summary>
        private void StartThirdGameplayTutorial()
        {
            _battleConfig.Reset();
            _battleConfig.MySide = 0;

            _battleConfig.levelPrefab = "SixTutorialController";
            _battleConfig.Scenario = "BattleZone1";
            _battleConfig.IsOnline = true;
            _battleConfig.IsEnemyRemotePlayer = false;
            _battleConfig.ForceBot = true;
            _battleConfig.IsResultForced = true;
            _battleConfig.ForcedResult = BattleData.ResultType.Win;

            UserModel userModel = _userController.View.Model;

            var call = _callFactory.Create<CallBattleStartSolo>();
            call.Elo = 1200;
            call.Call((rq) =>
            {
                CallBattleStartSolo crq = rq as CallBattleStartSolo;
                _battleConfig.LastBattleToken = crq.lastBattleToken;
            }, (rq) => { }
            );

            MultiplayerMachine.instance.StartMatchmaking(new MultiplayerPlayerData(userModel.id_user,
                                                                                    userModel.nick.Value,
                                                                                    userModel.elo.Value,
                                                                                    userModel.clanName,
                                                                                    _userController.GetUserCurrentLevel(), userModel.clanVisuals));
        }

        /// <summary>
        /// Real match setup. The scenario comes from the user's current arena, the enemy is remote,
        /// and the ready and finish-flow flags start false. Unlike the tutorial paths, it makes no
        /// solo-battle server call.
        /// </summary>
        public void StartMatchmaking()
        {
            _battleConfig.Reset();
            _battleConfig.Scenario = _userController.GetCurrentArenaScene();
            _battleConfig.IsOnline = true;
            _battleConfig.IsMatchReady = false;
            _battleConfig.IsEnemyRemotePlayer = true;
            _battleConfig.InFinishFlow = false;

            SetupResources(_battleConfig);

            UserModel userModel = _userController.View.Model;

            MultiplayerMachine.instance.StartMatchmaking(new MultiplayerPlayerData(userModel.id_user,
                                                                                    userModel.nick.Value,
                                                                                    userModel.elo.Value,
                                                                                    userModel.clanName,
                                                                                    _userController.GetUserCurrentLevel(), userModel.clanVisuals));
            searchIteration = 0;
        }

        /// <summary>
        /// Started by name from OnMatchCreated. After a random 3 to 4 s it cancels the search,
        /// unless OnRivalFound, OnMatchCreated or DoShow stops it first.
        /// </summary>
        IEnumerator SearchRivalTimeout()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 4f));

            MultiplayerMachine.instance.CancelSearch();
        }


        /// <summary>
        /// Water starts at 7 of a capacity of 10 and fuel starts empty with the same capacity.
        /// Fuel's production rate is one eighth of water's (0.05 vs 0.4).
        /// </summary>
        private void SetupResources(BattleData config)
        {
            config.WaterCapacity = 10;
            config.WaterInitialAmount = 7;
            config.WaterProductionRate = 0.4f;

            config.FuelCapacity = 10;
            config.FuelInitialAmount = 0;
            config.FuelProductionRate = 0.05f;
        }
        public void OpenRanking()
        {
            // The popup is fetched by the name "RankingPopup" and shown through the shared menu
            // provider.
            RankingPopup menu = ZombiesWarMenuProvider.Instance.GetMenuNow<RankingPopup>("RankingPopup");
            ZombiesWarMenuProvider.Instance.ShowPopup(menu);
        }

        /// <summary>
        /// Only asks the multiplayer machine to cancel. The layout is restored by OnCancelled, not
        /// here.
        /// </summary>
        public void CancelPlayNetwork()
        {
            MultiplayerMachine.instance.Cancel();
        }

        public void OnCancelled()
        {
            StartCoroutine(CancelRoutine()); 
        }

        /// <summary>
        /// Reverses PrepareInterfaceToSearch in two steps 0.11 s apart. First it restores touch
        /// handling and the close button and disables cancel against a second press. Then it shows
        /// the cards, arrows, main bar and hides the label, and finally it brings back play and
        /// ranking and hides cancel.
        /// </summary>
        private IEnumerator CancelRoutine()
        {
            EasyTouch.SetUICompatibily(false);
            _closeButton.gameObject.SetActive(true);
            CancelArenaButton.interactable = false;

            yield return new WaitForSeconds(0.11f);

            for (int i = 0; i < arenas.Count; i++)
            {
                arenas[i].ShowCards(false);
            }

            ShowHideArrows();

            ZombiesWarMenuProvider.Instance.ShowMainBar(_mainBarLabelKey);

            searchingRivalsLabel.DOFade(0, 0.1f);

            yield return new WaitForSeconds(0.11f);

            playArenaButton.gameObject.SetActive(true);
            RankingButton.gameObject.SetActive(true);
            CancelArenaButton.interactable = true;
            CancelArenaButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stopping the timeout keeps it from cancelling a search that already found a rival.
        /// </summary>
        public void OnRivalFound()
        {
            StopCoroutine("SearchRivalTimeout");

            searchingRivalsLabel.GetComponent<LocalizedLabel>().SetKeyAndLocalize("RIVAL_FOUND");
        }
    }
}
