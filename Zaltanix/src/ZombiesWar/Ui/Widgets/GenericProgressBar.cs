/*
 * Moves a single slider to a target value, either at once or through a DOTween sequence whose
 * timing depends on direction. Only one sequence is kept. Each animated call first completes any
 * running sequence, so the bar snaps to the previous target and the new tween starts from there.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
	public class GenericProgressBar : MonoBehaviour
	{
		[SerializeField] private Vector3 _targetOffset;
		[SerializeField] private AnimationCurve _distribution;
		[SerializeField] private Slider _primaryBar;

		private DG.Tweening.Sequence _sequence;


		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void SetProgress(float value, bool animated = true)
		{
			if (!animated)
			{
				// Setting the value directly does not stop a running sequence, which keeps writing
				// the slider until it ends.
				_primaryBar.value = value;
				return;
			}

			// Falling values tween in 0.1s with no delay. Rising or equal values wait 0.5s and
			// then tween over 0.5s, so going from 0.2 to 0.8 finishes 1s after the call.
			if (value < _primaryBar.value)
			{
				SetNegativeProgress(value);
			}
			else
			{
				SetPositiveProgress(value);
			}
		}

		private void SetPositiveProgress(float alpha)
		{
			if (_sequence != null && !_sequence.IsComplete())
			{
				_sequence.Complete();
			}
			_sequence = DG.Tweening.DOTween.Sequence();

			const float progressBackgroundDelay = 0.5f;

			_sequence.AppendInterval(progressBackgroundDelay);
			_sequence.Append(DG.Tweening.DOTween.To(() => _primaryBar.value, i => _primaryBar.value = i, alpha, 0.5f)
				.SetEase(DG.Tweening.Ease.OutCubic));
			_sequence.Play();
		}

		private void SetNegativeProgress(float alpha)
		{
			if (_sequence != null && !_sequence.IsComplete())
			{
				_sequence.Complete();
			}
			_sequence = DG.Tweening.DOTween.Sequence();

			_sequence.Append(DG.Tweening.DOTween.To(() => _primaryBar.value, i => _primaryBar.value = i, alpha, 0.1f)
				.SetEase(DG.Tweening.Ease.OutCubic));
			_sequence.Play();
		}

		private void SetProgressAnimated(float alpha)
		{
			_primaryBar.value = alpha;
			var currentValue = _primaryBar.value;
			DG.Tweening.DOTween.To(() => currentValue, x =>
				{
					currentValue = x;
					_primaryBar.value = currentValue;
				}, alpha, 0.5f)
				.SetEase(DG.Tweening.Ease.OutCubic);
		}
	}
}
