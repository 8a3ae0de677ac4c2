/*
 * Draws a two-slider health bar that follows an entity on screen. Once Initialize has chosen a
 * camera and BindTo has supplied an entity, Update calls Tick every frame to place the widget at
 * the screen point above the entity's body. RefreshValues turns a character model's health into a
 * curve-shaped fraction and hands it to SetProgress. The primary slider and a trailing secondary
 * slider then show the change in two steps, with one sequence field holding the running animation.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
	public class HealthBar : MonoBehaviour, ITickable, IHealthBar
	{
		[Header("Parameters")]
		[SerializeField] private Vector3 _targetOffset;
		[SerializeField] private AnimationCurve _distribution;

		[Header("References")]
		[SerializeField] private Slider _primaryBar;

		[SerializeField] private Slider _secondaryBar;
		[SerializeField] private Image _primaryForeground;
		[SerializeField] private Image _secondaryForeground;
		[SerializeField] private TextMeshProUGUI _levelLabel;

		private DG.Tweening.Sequence _sequence;
		private IEntity _entity;

		public Camera RaycastCamera { private get; set; }


		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Repeat calls do nothing. A camera assigned before the first call is kept; otherwise the
		/// main camera is used.
		/// </summary>
		public void Initialize()
		{
			if (IsInitialized)
			{
				return;
			}

			if (RaycastCamera == null)
			{
				RaycastCamera = Camera.main;
			}

			IsInitialized = true;
		}

		/// <summary>
		/// Must run before any animated drop, because SetNegativeProgress reads the entity's
		/// faction. The secondary slider gets the faction colour at half alpha, so it reads as a
		/// faded trail behind the primary.
		/// </summary>
		public void BindTo(IEntity entity)
		{
			_entity = entity;

			if (_entity.Faction != null)
			{
				_primaryForeground.color = entity.Faction.Color;
				_secondaryForeground.color = new Color(entity.Faction.Color.r, entity.Faction.Color.g, entity.Faction.Color.b, 0.5f);
			}
		}

		public void RefreshValues(ZombieWar.Model.Characters.CharacterGameplayModel model, bool animated = true)
		{
			// The health fraction is reshaped by the distribution curve before display. For 50 of
			// 100 hp the raw value is 0.5, and the slider shows whatever the curve returns at 0.5.
			// The collider height becomes the Radius that Tick uses for placement.
			float progress = model.Hp / model.MaxHp;
			Radius = model.ColliderHeight;
			progress = _distribution.Evaluate(progress);
			SetProgress(progress, animated);

			// The shown level is one above the model's, so level 0 reads as 1.
			int level = model.Level + 1;
			_levelLabel.text = level.ToString();
		}


		public void SetProgress(float alpha, bool animated = true)
		{
			if (!animated)
			{
				_primaryBar.value = alpha;
				return;
			}

			if (alpha < _primaryBar.value)
			{
				SetNegativeProgress(alpha);
			}
			else
			{
				SetPositiveProgress(alpha);
			}
		}

		/// <summary>
		/// On a gain, the secondary slider jumps ahead in 0.1s. After a 0.5s pause, the primary
		/// catches up over 0.5s.
		/// </summary>
		private void SetPositiveProgress(float alpha)
		{
			if (_sequence != null && !_sequence.IsComplete())
			{
				_sequence.Complete();
			}
			_sequence = DG.Tweening.DOTween.Sequence();

			const float progressBackgroundDelay = 0.5f;

			_sequence.Append(DG.Tweening.DOTween.To(() => _secondaryBar.value, i => _secondaryBar.value = i, alpha, 0.1f)
				.SetEase(DG.Tweening.Ease.OutCubic));
			_sequence.AppendInterval(progressBackgroundDelay);
			_sequence.Append(DG.Tweening.DOTween.To(() => _primaryBar.value, i => _primaryBar.value = i, alpha, 0.5f)
				.SetEase(DG.Tweening.Ease.OutCubic));
			_sequence.Play();
		}

		/// <summary>
		/// On a loss, the primary drops in 0.1s. Its foreground is then reset to the faction colour
		/// and flashed toward white over 0.25s. Finally the secondary slides down over 0.5s, so the
		/// lost amount stays visible for a moment.
		/// </summary>
		private void SetNegativeProgress(float alpha)
		{
			if (_sequence != null && !_sequence.IsComplete())
			{
				_sequence.Complete();
			}
			_sequence = DG.Tweening.DOTween.Sequence();

			_sequence.Append(DG.Tweening.DOTween.To(() => _primaryBar.value, i => _primaryBar.value = i, alpha, 0.1f)
				.SetEase(DG.Tweening.Ease.OutCubic));

			// With no faction, the foreground keeps its authored colour before the flash.
			if (_entity.Faction != null)
			{
				_sequence.Append(_primaryForeground.DOColor(_entity.Faction.Color, 0.0f));
			}
			_sequence.Append(_primaryForeground.DOColor(Color.white, 0.25f).SetEase(DG.Tweening.Ease.OutFlash, 2.0f, 0.0f));

			_sequence.Append(DG.Tweening.DOTween.To(() => _secondaryBar.value, i => _secondaryBar.value = i, alpha, 0.5f)
				.SetEase(DG.Tweening.Ease.OutCubic));
			_sequence.Play();
		}

		private void SetProgressAnimated(float alpha)
		{
			_primaryBar.value = alpha;
			var currentValue = _secondaryBar.value;
			DG.Tweening.DOTween.To(() => currentValue, x =>
				{
					currentValue = x;
					_secondaryBar.value = currentValue;
				}, alpha, 0.5f)
				.SetEase(DG.Tweening.Ease.OutCubic);
		}

		public void Tick(double networkTime, float deltaTime)
		{
			if (_entity == null)
			{
				return;
			}

			if (RaycastCamera == null)
			{
				return;
			}

			// The anchor sits twice Radius above the body, so a collider height of 1.5 lifts it 3
			// units. _targetOffset is then added to the screen-space point.
			var aboveHead = _entity.Body.position + (Vector3.up * Radius * 2.0f);
			var screenPos = RaycastCamera.WorldToScreenPoint(aboveHead);
			transform.position = screenPos + _targetOffset;
		}

		private void Update()
		{
			Tick(PhotonNetwork.time, Time.deltaTime);
		}

		[Inject]
		public void InjectDependencies(IMessageBus messageBus)
		{
			MessageBus = messageBus;
		}


		public bool IsInitialized { get; private set; }
		public IMessageBus MessageBus { get; private set; }
		public bool IsSubscribed { get; private set; }
		public float Radius { get; private set; }
	}
}
