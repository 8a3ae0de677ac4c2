/*
 * Plays the end-of-battle screen: the result banner, music and splash colours, then a timed ELO
 * change, then the chest and gold rewards, and finally fades in the exit button. DoInitialize
 * records the resting x positions of the reward, ELO and name panels, and the coroutines tween the
 * panels back to those positions after DoShow or AnimateElo has pushed them 800 units off.
 * SetCallBattleEnd should run before the menu is shown, because the reward texts and the ELO delta
 * come from that object. The coroutines run in sequence: AnimateElo starts AnimateRewards on a
 * win, or when tutorial steps are unfinished, and otherwise fades in the exit button itself. The
 * exit button closes every menu and returns to the lobby scene.
 */
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.kernel;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.ZombieWar.Gameplay;
using DG.Tweening;
using ZombiesWar.Systems.Tutorial;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class EndBattleMenu : ZombiesWarBasicMenu
    {
        private BattleData _battleData;
        
        [Inject] private Kernel _kernel;
        [Inject] private ChestWarehouse _chestWarehouse;
        [Inject] private IAnalyticsProvider _analyticsProvider;
        
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;
        private AudioSystem _audioSystem;
        [Inject] private TutorialSystem tutorialSystem;
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private ZombiesWarUserController _userController;

        [SerializeField] private Text nameLabel;
        [SerializeField] private TextMeshProUGUI eloLabel;
        [SerializeField] private TextMeshProUGUI deltaEloLabel;
        [SerializeField] private Button _exitButton;

        [SerializeField] private Image[] _splashImages;
        [SerializeField] private Color _colorWinner;
        [SerializeField] private Color _colorLoser;
        [SerializeField] private Color _colorDraw;

        [SerializeField] private Color _colorResultLabelWinner;
        [SerializeField] private Color _colorResultLabelWinnerBG;
        [SerializeField] private Color _colorResultLabelDrawBG;
        [SerializeField] private Color _colorResultLabelLoserBG;

        [SerializeField] private Color _colorSplashWinner;
        [SerializeField] private Color _colorSplashLoser;
        [SerializeField] private Color _colorSplashDraw;

        [SerializeField] private TextMeshProUGUI _localResultLabel;
        [SerializeField] private TextMeshProUGUI _localResultBackgroundLabel;
        [SerializeField] private TextMeshProUGUI goldLabel;
        [SerializeField] private Image boxIcon;
        [SerializeField] private GameObject chestFullIcon;

        [SerializeField] private CanvasGroup playerInfo;

        [SerializeField] private RectTransform rewardLabel;
        [SerializeField] private RectTransform chestReward;
        [SerializeField] private ParticleSystem chestRewardParticles;
        [SerializeField] private RectTransform goldReward;
        [SerializeField] private ParticleSystem goldRewardParticles;
        
        [SerializeField] LoadingScreen loadingScreenToReturnMenu;

        [SerializeField] private ParticleSystem resultLabelAppear;
        [SerializeField] private ParticleSystem resultLabelIdle;
        [SerializeField] private ParticleSystem resultDrawLabelAppear;
        [SerializeField] private ParticleSystem resultDrawLabelIdle;
        [SerializeField] private ParticleSystem resultLoseLabelAppear;
        [SerializeField] private ParticleSystem resultLoseLabelIdle;

        [SerializeField] private ParticleSystem eloExplosionFX;

        #region Audio

        [Header("Audio")]
        [SerializeField] private string _winSound;
        [SerializeField] private string _drawSound;
        [SerializeField] private string _loseSound;

        #endregion
    
        private CallBattleEnd callBattle = null;

        private float initialRewardAnchored;
        private float initialEloAnchoredPosition;
        private float initialNameAnchoredPosition;


        /// <summary>
        /// Zenject method injection; it supplies the battle result data and the audio system
        /// alongside the field-injected services.
        /// </summary>
        [Inject]
        public void InjectDependencies(BattleData battleConfig, AudioSystem audioSystem)
        {
            _battleData = battleConfig;
            _audioSystem = audioSystem;
        }


        public void SetCallBattleEnd(CallBattleEnd call)
        {
            callBattle = call;
        }


        protected override void DoInitialize()
        {
            // Listeners are cleared first so that initializing again does not register
            // OnExitButtonClick twice and fire it twice per click.
            _exitButton.onClick.RemoveAllListeners();
            _exitButton.onClick.AddListener(OnExitButtonClick);

            // These x positions are the tween targets that later animations slide the panels back
            // to, so they must be captured before any offset is applied.
            initialRewardAnchored = rewardLabel.anchoredPosition.x;
            initialEloAnchoredPosition = playerInfo.GetComponent<RectTransform>().anchoredPosition.x;
            initialNameAnchoredPosition = nameLabel.GetComponent<RectTransform>().anchoredPosition.x;
        }
        

        private IEnumerator ShowResultParticles()
        {
            ParticleSystem appearParticles = resultLabelAppear;
            ParticleSystem idleParticles = resultLabelIdle;
            // The victory particles are the default; only Draw and Lose replace them.
            switch (_battleData.Result)
            {
                case BattleData.ResultType.Draw:
                    appearParticles = resultDrawLabelAppear;
                    idleParticles = resultDrawLabelIdle;
                    break;
                case BattleData.ResultType.Lose:
                    appearParticles = resultLoseLabelAppear;
                    idleParticles = resultLoseLabelIdle;
                    break;
            }

            // A zero-duration fade hides both labels at once, so the banner stays invisible until
            // the appear particles have been playing for 0.15 s.
            _localResultLabel.DOFade(0, 0f);
            _localResultBackgroundLabel.DOFade(0, 0f);

            yield return new WaitForSeconds(0.5f);

            appearParticles.Play();

            yield return new WaitForSeconds(0.15f);

            _localResultLabel.DOFade(1, 0.272f);
            _localResultBackgroundLabel.DOFade(1, 0.272f);

            // The idle loop starts 0.01 s into the label fade-in, about 0.66 s after the coroutine
            // starts.
            yield return new WaitForSeconds(0.01f);

            idleParticles.Play();
        }


        protected override void DoShow()
        {
            rewardLabel.gameObject.SetActive(false);
            chestReward.gameObject.SetActive(false);
            goldReward.gameObject.SetActive(false);
            
            // The exit button stays transparent until AnimateElo or AnimateRewards fades it in at
            // the end of the sequence.
            _exitButton.GetComponent<CanvasGroup>().alpha = 0;

            _audioSystem.Stop(AudioSystem.ECategory.Music);
            // Only Win plays _winSound; Draw and Lose both play _loseSound.
            string resultMusic = _battleData.Result == BattleData.ResultType.Win ? _winSound : _loseSound;
            _audioSystem.Play(resultMusic);

            StartCoroutine(AnimateElo());

            StartCoroutine(ShowResultParticles());

            // Shifted 800 units left of its current position; AnimateRewards slides it back to
            // initialRewardAnchored.
            rewardLabel.anchoredPosition += new Vector2(-800f, 0f);

            chestReward.localScale = Vector3.zero;
            goldReward.localScale = Vector3.zero;

            switch (_battleData.Result)
            {
                case BattleData.ResultType.Draw:
                {
                    _localResultLabel.text = LocalizationSystem.Localize("DRAW", LocalizationSystem.ECategory.UI);
                    _localResultBackgroundLabel.text = LocalizationSystem.Localize("DRAW", LocalizationSystem.ECategory.UI);
                    _localResultLabel.color = _colorDraw;
                    _localResultBackgroundLabel.color = _colorResultLabelDrawBG;
                    ColorizeSplashes(_colorDraw, _colorSplashDraw);
                    break;
                }
                case BattleData.ResultType.Lose:
                {
                    _localResultLabel.text = LocalizationSystem.Localize("DEFEAT", LocalizationSystem.ECategory.UI);
                    _localResultBackgroundLabel.text = LocalizationSystem.Localize("DEFEAT", LocalizationSystem.ECategory.UI);
                    _localResultLabel.color = _colorLoser;
                    _localResultBackgroundLabel.color = _colorResultLabelLoserBG;
                    ColorizeSplashes(_colorLoser, _colorSplashLoser);
                    break;
                }
                case BattleData.ResultType.Win:
                {
                    CoreLoopAnalyticHelper.CompleteStep
                        (CoreLoopAnalyticHelper.Step.Win);

                    _localResultLabel.text = LocalizationSystem.Localize("VICTORY", LocalizationSystem.ECategory.UI);
                    _localResultBackgroundLabel.text = LocalizationSystem.Localize("VICTORY", LocalizationSystem.ECategory.UI);
                    _localResultLabel.color = _colorResultLabelWinner;
                    _localResultBackgroundLabel.color = _colorResultLabelWinnerBG;
                    ColorizeSplashes(_colorWinner, _colorSplashWinner);
                    // Rewards are filled in and activated only for a win that has battle-end data;
                    // otherwise the reward objects stay hidden from the start of DoShow.
                    if (callBattle != null)
                    {
                        // Only the first gacha entry is read, as the gold amount; an empty array
                        // leaves goldLabel unchanged.
                        for (int i = 0; i < callBattle.battleEndGacha.Length; i++)
                        {
                            if (i == 0)
                                goldLabel.text = callBattle.battleEndGacha[0].value.ToString();
                        }

                        // A chest counts as newly earned when its creation time is later than the
                        // stored value, which defaults to -1. Example: with a stored 100 and
                        // chests created at 90 and 120, only the chest from 120 is shown. When
                        // several qualify, the last one enumerated sets the icon.
                        int lastCreationTime = PlayerPrefs.GetInt("LastCreationTime", -1);

                        ChestModel chestSet = null;
                        bool chestLost = true;
                        foreach (string playerChest in _gameDynamicModel.PlayerChests)
                        {
                            var chestData = _gameDynamicModel.GetPlayerChest(playerChest);
                            if (chestData.creationTime > lastCreationTime)
                            {
                                chestSet = _chestWarehouse.Find(chestData.id);
                                boxIcon.sprite =
                                    _assetProvider.ProvideResourceByName<Sprite>(chestSet.template.icon);
                                chestLost = false;
                            }
                        }

                        // When no chest is newer, the reward is reported as lost for lack of
                        // space, and the full-chest icon replaces the box icon.
                        if (chestLost)
                            SendChestAnalytic("CHEST_LOST_BY_LACK_OF_SPACE", string.Empty);
                        else
                            SendChestAnalytic("CHEST_OBTAINED", chestSet.template.id);

                        chestFullIcon.SetActive(chestLost);
                        boxIcon.gameObject.SetActive(!chestLost);
                        rewardLabel.gameObject.SetActive(true);
                        chestReward.gameObject.SetActive(true);
                        goldReward.gameObject.SetActive(true);
                    }

                    break;
                }
            }
        }

        private void SendChestAnalytic(string eventName, string chestType)
        {
            // The chest type goes into the "type" metadata entry and is an empty string for a lost
            // chest.
            var eventTags = new [] { "Chest", "Resource" };
            var eventMetadata = new Dictionary<string, string>{{"type", chestType }};
            var analyticEvent = new DesignEvent(eventName, eventMetadata, eventTags);

            _analyticsProvider.SendEvent(analyticEvent);
        }
        

        public void OnInAnimationFinish()
        {

        }


        private IEnumerator AnimateElo()
        {
            // If any of the three chest or quest tutorial steps is unfinished, the ELO panel is
            // skipped and rewards animate straight away, whatever the battle result.
            if (!tutorialSystem.IsStepCompleted(ETutorial.OpenFirstChest) ||
                !tutorialSystem.IsStepCompleted(ETutorial.OpenSecondChest) ||
                !tutorialSystem.IsStepCompleted(ETutorial.ActivateQuests))
            {
                playerInfo.gameObject.SetActive(false);
                nameLabel.gameObject.SetActive(false);

                StartCoroutine(AnimateRewards());
                
                yield break;
            }
            else
            {
                playerInfo.gameObject.SetActive(true);
                nameLabel.gameObject.SetActive(true);
            }

            // Player info starts 800 units right of its resting x and the name 800 units left;
            // both slide back later.
            playerInfo.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(initialEloAnchoredPosition + 800f, playerInfo.GetComponent<RectTransform>().anchoredPosition.y);
            playerInfo.alpha = 0;

            nameLabel.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(initialNameAnchoredPosition - 800f, nameLabel.GetComponent<RectTransform>().anchoredPosition.y);
            nameLabel.DOFade(0, 0);
            nameLabel.text = _userController.GetNick();

            // The starting value is the current ELO minus this battle's delta. Example: GetElo
            // 1020 with eloDelta 20 first shows 1000 and counts up to 1020.
            eloLabel.text = (_userController.GetElo() - callBattle.eloDelta).ToString();

            yield return new WaitForEndOfFrame();

            if (callBattle.eloDelta != 0)
            {
                string symbol = string.Empty;
                // Only a positive delta gets an explicit "+"; a negative delta already prints its
                // own minus sign.
                if (callBattle.eloDelta > 0)
                {
                    deltaEloLabel.color = _colorWinner;
                    symbol = "+";
                }
                else
                {
                    deltaEloLabel.color = _colorLoser;
                }

                deltaEloLabel.text = symbol + callBattle.eloDelta.ToString();

                yield return new WaitForSeconds(0.7f);

                playerInfo.GetComponent<RectTransform>().DOAnchorPosX(initialEloAnchoredPosition, 0.35f).SetEase(Ease.InQuad);
                playerInfo.DOFade(1, 0.45f);

                nameLabel.GetComponent<RectTransform>().DOAnchorPosX(initialNameAnchoredPosition, 0.35f).SetEase(Ease.InQuad);
                nameLabel.DOFade(1, 0.45f);
                StartCoroutine(DoEloExplosion());

                yield return new WaitForSeconds(0.7f);

                // count rises by deltaTime × 0.8, so the count-up takes about 1.25 s. Example:
                // eloDelta 20 at count 0.5 gives amount 10, so eloLabel shows start + 10 and
                // deltaEloLabel shows "+10" remaining.
                float count = 0;
                var startElo = _userController.GetElo() - callBattle.eloDelta;

                while (count < 1)
                {
                    yield return new WaitForEndOfFrame();
                    count += Time.deltaTime * 0.8f;
                    // Mathf.Lerp clamps t to 1 and the cast truncates, so the last frame may fall
                    // short; the exact final ELO is set after the loop.
                    int amount = (int) Mathf.Lerp(0, callBattle.eloDelta, count);
                    eloLabel.text = (startElo + amount).ToString();
                    deltaEloLabel.text = symbol + (callBattle.eloDelta - amount).ToString();
                }
            }
            else
            {
                // With no ELO change the delta text is blanked, and the panels slide in without a
                // count-up.
                deltaEloLabel.text = string.Empty;

                yield return new WaitForSeconds(0.7f);

                playerInfo.GetComponent<RectTransform>().DOAnchorPosX(initialEloAnchoredPosition, 0.35f).SetEase(Ease.InQuad);
                playerInfo.DOFade(1, 0.45f);

                nameLabel.GetComponent<RectTransform>().DOAnchorPosX(initialNameAnchoredPosition, 0.35f).SetEase(Ease.InQuad);
                nameLabel.DOFade(1, 0.45f);

                StartCoroutine(DoEloExplosion());
            }

            // Ends on the real current ELO, which corrects any truncation left by the count-up,
            // and clears the delta text.
            eloLabel.text = _userController.GetElo().ToString();
            deltaEloLabel.text = string.Empty;

            yield return new WaitForEndOfFrame();

            // Only a win continues to the reward animation; other results fade in the exit button
            // after 0.4 s.
            if (_battleData.Result == BattleData.ResultType.Win)
            {
                StartCoroutine(AnimateRewards());
            }
            else
            {
                yield return new WaitForSeconds(0.4f);
                _exitButton.GetComponent<CanvasGroup>().DOFade(1, 0.15f);
            }
        }

        private IEnumerator DoEloExplosion()
        {
            // Delayed 0.3 s so the burst lands while the player info panel is sliding into place.
            yield return new WaitForSeconds(0.3f);

            eloExplosionFX.Play();
        }

        private IEnumerator AnimateRewards()
        {
            // Timeline: the label slides in from 0.1 s, chest particles start at 0.4 s and the
            // chest scales up at 0.6 s, gold particles start at 0.9 s and the gold scales up at
            // 1.1 s, and the exit button fades in at 1.6 s.
            yield return new WaitForSeconds(0.1f);

            rewardLabel.DOAnchorPosX(initialRewardAnchored, 0.5f).SetEase(Ease.InQuad);
            yield return new WaitForSeconds(0.3f);

            _audioSystem.Play("nurse_skill");
            chestRewardParticles.Play();
            yield return new WaitForSeconds(0.2f);
            chestReward.DOScale(1f, 0.25f);

            yield return new WaitForSeconds(0.3f);

            _audioSystem.Play("nurse_skill");
            goldRewardParticles.Play();
            yield return new WaitForSeconds(0.2f);
            goldReward.DOScale(1f, 0.25f);

            yield return new WaitForSeconds(0.45f);
            _exitButton.GetComponent<CanvasGroup>().DOFade(1, 0.15f);
        }

        private void ColorizeSplashes(Color color, Color colorSplash)
        {
            // Every splash image gets the same first colour.
            foreach (var splash in _splashImages)
            {
                splash.color = color;
            }
        }

        public void OnExitButtonClick()
        {
            // All menus are closed immediately before the lobby load begins, using the serialized
            // loading screen for the transition.
            _menuController.CloseAllNow();
            _kernel.EnterScene(Zaltanix.Core.Game.SceneManagers.EScene.Lobby, loadingScreenToReturnMenu);
        }
    }
}
