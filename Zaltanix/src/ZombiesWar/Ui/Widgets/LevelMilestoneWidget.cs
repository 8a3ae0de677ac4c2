/*
 * Shows one quest level milestone (its level number, resource reward and completion tick) and
 * animates the tick between three phases configured in the inspector. Associate fills the labels
 * from the quest's first target and first reward. AsNotCompleted, AsCompleted and Complete each
 * pick a phase, look up its first matching entry in _phases and build a DOTween sequence from it.
 * IsCompleted gates these calls so the same state is not replayed.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.ExtensionMethods;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
	public class LevelMilestoneWidget : MonoBehaviour
	{
		[Header("References")]
		[SerializeField] private TextMeshProUGUI _levelLabel;

		[Space]
		[SerializeField] private GameObject _rewardContainer;

		[SerializeField] private Image _rewardIcon;
		[SerializeField] private TextMeshProUGUI _rewardAmountLabel;

		[Space]
		[SerializeField] private GameObject _tickArea;

		[SerializeField] private Image _tickAreaBackground;
		[SerializeField] private Image _completedTick;

		public bool IsCompleted { get; private set; }
		public int Level { get; private set; }
		public string Reward { get; private set; }
		public int RewardAmount { get; private set; }

		private IAssetProvider _assetProvider;
		private AudioSystem _audioSystem;

		[SerializeField] private PhaseSetting[] _phases;

		[Inject]
		public void InjectDependencies(AudioSystem audioSystem, IAssetProvider assetProvider)
		{
			_assetProvider = assetProvider;
			_audioSystem = audioSystem;
		}

		public void Associate(Quest quest)
		{
			// The quest target is treated as the displayed level, so a target of 5 stores Level 4
			// and the label shows 5.
			Level = quest.GetTargetValue(0) - 1;
			Reward = quest.GetResourceRewardId(0);
			RewardAmount = quest.GetResourceRewardAmount(0);

			_levelLabel.text = (Level + 1).ToString();

			_rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(Reward);
			_rewardAmountLabel.text = RewardAmount.ToDotSeparated();
		}

		/// <summary>
		/// A new widget starts with IsCompleted false, so this only acts after AsCompleted or
		/// Complete has run.
		/// </summary>
		public void AsNotCompleted()
		{
			if (!IsCompleted)
			{
				return;
			}

			Apply(EPhase.NotCompleted);
			IsCompleted = false;
		}

		/// <summary>
		/// AsCompleted and Complete reach the same state but play different phase settings. Once
		/// either has run, both return early until AsNotCompleted resets the state.
		/// </summary>
		public void AsCompleted()
		{
			if (IsCompleted)
			{
				return;
			}

			Apply(EPhase.AlreadyCompleted);
			IsCompleted = true;
		}

		public void Complete()
		{
			if (IsCompleted)
			{
				return;
			}

			Apply(EPhase.Complete);
			IsCompleted = true;
		}

		/// <summary>
		/// When no entry matches, the default setting has null sound and particles, zero sizes,
		/// timings and fill, and ShowRewards false.
		/// </summary>
		private PhaseSetting FindSetting(EPhase phase)
		{
			foreach (var setting in _phases)
			{
				if (setting.Phase == phase)
				{
					return setting;
				}
			}

			return default(PhaseSetting);
		}

		private void Apply(EPhase phase)
		{
			var setting = FindSetting(phase);
			Apply(setting);
		}

		private void Apply(PhaseSetting setting)
		{
			// The sound plays at the start, and the tick resize is appended from time zero; the
			// particle callback fires once the resize ends. The inserted tweens below use absolute
			// start times within the same sequence, so they can overlap the resize.
			var sequence = DOTween.Sequence();

			sequence.AppendCallback(() => { _audioSystem.Play(setting.Sound); });

			// Tick area
			sequence.Append(_tickArea.transform.DOScale(setting.TickAreaSize, setting.TickResizeDuration).SetEase(setting.TickResizeEase));
			sequence.AppendCallback(() =>
			{
				if (setting.Particles != null)
				{
					setting.Particles.Play();
				}
			});

			// Tick background
			sequence.Insert(setting.TickColorBlendStart, _tickAreaBackground.DOColor(setting.TickAreaColor, setting.TickColorBlendDuration).SetEase(setting.TickColorBlendEase));

			// Tick fill
			sequence.Insert(setting.TickFillStart, _completedTick.DOFillAmount(setting.TickFill, setting.TickFillDuration).SetEase(setting.TickFillEase));

			// Rewards
			if (setting.ShowRewards)
			{
				// Showing rewards waits until RewardsResizeStart. Hiding them in the else branch
				// happens immediately, outside the sequence.
				sequence.InsertCallback(setting.RewardsResizeStart, () => { _rewardContainer.SetActive(true); });
				sequence.Insert(setting.RewardsResizeStart, _rewardContainer.transform.DOScale(setting.RewardsAreaSize, setting.RewardsResizeDuration).SetEase(setting.RewardsResizeEase));
			}
			else
			{
				_rewardContainer.SetActive(false);
			}

			sequence.Play();
		}

		[System.Serializable]
		private enum EPhase
		{
			NotCompleted,
			AlreadyCompleted,
			Complete
		}

		[System.Serializable]
		private struct PhaseSetting
		{
			public EPhase Phase;
			public string Sound;
			public ParticleSystem Particles;

			[Space]
			public Vector3 TickAreaSize;

			public float TickResizeStart;
			public float TickResizeDuration;
			public Ease TickResizeEase;

			[Space]
			public Color TickAreaColor;

			public float TickColorBlendStart;
			public float TickColorBlendDuration;
			public Ease TickColorBlendEase;

			[Space]
			public float TickFill;

			public float TickFillStart;
			public float TickFillDuration;
			public Ease TickFillEase;

			[Space]
			public bool ShowRewards;

			public Vector3 RewardsAreaSize;
			public float RewardsResizeStart;
			public float RewardsResizeDuration;
			public Ease RewardsResizeEase;
		}
	}
}
