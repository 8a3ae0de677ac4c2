/*
 * Plays the entrance animation of the battle HUD with DOTween. Initialize must run first: it
 * caches the CanvasGroups the fades use, sets their alpha to zero and pushes each element away
 * from its resting place (timer up, water and deck down, player 1 left, player 2 right). The Show
 * methods then tween those elements to fixed anchored positions while fading them in. They return
 * Sequences for the caller to play or chain. ShowTopArea nests the four side sequences and also
 * reveals the turret icons of the BattleMenu on the same GameObject.
 */
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class BattleMenuAnimator : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable,
        Zenject.IInitializable
    {
        private bool initialized;
        /// <summary>
        /// Readable only through the explicit interface implementation, so a caller must hold the
        /// object as that IInitializable to see it.
        /// </summary>
        bool Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable.IsInitialized => initialized;
        
        //Variables to Animate
        [SerializeField] private GameObject player1Info;
        [SerializeField] private GameObject player1Bar;
        [SerializeField] private GameObject player2Info;
        [SerializeField] private GameObject player2Bar;
        [SerializeField] private GameObject timer;
        [SerializeField] private GameObject water;
        [SerializeField] private GameObject deck;
        //EASE - Curves
        public Ease curveToUse;
        //Canvas Group
        private CanvasGroup _playerInfoCanvasGroup;
        private CanvasGroup _enemyInfoCanvasGroup;
        private CanvasGroup _playerBarCanvasGroup;
        private CanvasGroup _enemyBarCanvasGroup;
        
        //Animation Support Variable
        public float transitionTime = 0.15f;
        
        /// <summary>
        /// One method satisfies both IInitializable interfaces. The offsets are added to the
        /// current positions, so a second call shifts the elements twice as far. The Show tweens
        /// target absolute positions, so they still end in the same place.
        /// </summary>
        public void Initialize()
        {
            initialized = true;

            //Get the CanvasGroup for the controlling Alpha
            _playerInfoCanvasGroup = player1Info.GetComponent<CanvasGroup>();
            _enemyInfoCanvasGroup = player2Info.GetComponent<CanvasGroup>();
            _playerBarCanvasGroup = player1Bar.GetComponent<CanvasGroup>();
            _enemyBarCanvasGroup = player2Bar.GetComponent<CanvasGroup>();

            //Update the alpha from any initial value for the CanvasGroup to zero
            _playerInfoCanvasGroup.alpha = 0;
            _enemyInfoCanvasGroup.alpha = 0;
            _playerBarCanvasGroup.alpha = 0;
            _enemyBarCanvasGroup.alpha = 0;
            
            //Reposition the Top and bottom Info
            timer.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 100f);
            water.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -100f);
            deck.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -100f);

            player1Info.GetComponent<RectTransform>().anchoredPosition += new Vector2(-200f, 0);
            player1Bar.GetComponent<RectTransform>().anchoredPosition += new Vector2(-200f, 0);
            
            player2Info.GetComponent<RectTransform>().anchoredPosition += new Vector2(200f, 0);
            player2Bar.GetComponent<RectTransform>().anchoredPosition += new Vector2(200f, 0);
        }

        public Sequence ShowTopArea()
        {
            // Insert uses absolute times. Both info panels start at 0.1 s, both bars at 0.2 s and
            // the timer at 0.5 s, so at the default transitionTime the timer finishes at 0.8 s.
            var sequence = DOTween.Sequence();
            
            sequence
                .Insert(0.1f, ShowPlayerInfo())
                .Insert(0.2f, ShowPlayerBar())
                .Insert(0.1f, ShowEnemyInfo())
                .Insert(0.2f, ShowEnemyBar())
                .Insert(0.5f, timer.GetComponent<RectTransform>().DOAnchorPosY(-24f, transitionTime * 2).SetEase(curveToUse));

            // At the default transitionTime the info panels finish at 0.25 s, and this is when
            // both turret counters show their icons. A BattleMenu component must sit on this
            // GameObject.
            sequence.InsertCallback(0.25f, () =>
            {
                GetComponent<BattleMenu>()._playerTurretsCounter.ShowIcons();
                GetComponent<BattleMenu>()._enemyTurretsCounter.ShowIcons();
            });

            return sequence;
        }

        public Sequence ShowBottomArea()
        {
            // Append runs the steps one after another. With the default transitionTime the run
            // lasts 0.3 + 0.15 + 0.3 + 0.15 + 0.3 = 1.2 s.
            var sequence = DOTween.Sequence();
            
            sequence
                .Append(timer.GetComponent<RectTransform>().DOAnchorPosY(-24f, transitionTime * 2).SetEase(curveToUse))
                .AppendInterval(0.15f)
                .Append(water.GetComponent<RectTransform>().DOAnchorPosY(0f, transitionTime * 2).SetEase(curveToUse))
                .AppendInterval(0.15f)
                .Append(deck.GetComponent<RectTransform>().DOAnchorPosY(60f, transitionTime * 2).SetEase(curveToUse));

            return sequence;
        }

        public Sequence ShowPlayerInfo()
        {
            Sequence playerInfo = DOTween.Sequence();
            // The fade is inserted at time 0, so it runs alongside the slide to x = -20 rather
            // than after it.
            playerInfo
                .Append(player1Info.GetComponent<RectTransform>().DOAnchorPosX(-20f, transitionTime).SetEase(curveToUse))
                .Insert(0, _playerInfoCanvasGroup.DOFade(1, transitionTime));
            return playerInfo;
        }
        
        public Sequence ShowEnemyInfo()
        {
            Sequence enemyInfo = DOTween.Sequence();
            enemyInfo
                .Append(player2Info.GetComponent<RectTransform>().DOAnchorPosX(22f, transitionTime).SetEase(curveToUse))
                .Insert(0, _enemyInfoCanvasGroup.DOFade(1, transitionTime));
            return enemyInfo;
        }
        
        public Sequence ShowPlayerBar()
        {
            Sequence playerBar = DOTween.Sequence();
            // Works like ShowPlayerInfo, except the slide to x = 260 has a 0.1 s delay set on it
            // while the fade is still inserted at time 0.
            playerBar
                .Append(
                    player1Bar.GetComponent<RectTransform>().DOAnchorPosX(260, transitionTime).SetEase(curveToUse)
                        .SetDelay(0.1f))
                .Insert(0, _playerBarCanvasGroup.DOFade(1, transitionTime));
            return playerBar;
        }
        
        public Sequence ShowEnemyBar()
        {
            Sequence enemyBar = DOTween.Sequence();
            enemyBar
                .Append(player2Bar.GetComponent<RectTransform>().DOAnchorPosX(-263, transitionTime).SetEase(curveToUse)
                    .SetDelay(0.1f))
                .Insert(0, _enemyBarCanvasGroup.DOFade(1, transitionTime));
            return enemyBar;
        }
    }
}
