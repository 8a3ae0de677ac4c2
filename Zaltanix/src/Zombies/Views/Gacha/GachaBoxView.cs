using DG.Tweening;
using UnityEngine;

namespace Zaltanix.Zombies.Views.Gacha
{
	/// <summary>
	/// The box of the gacha opening: falls into place closed, opens, and shakes at each reveal.
	/// </summary>
	public class GachaBoxView : MonoBehaviour
	{
		[SerializeField] private GameObject _closedBox;
		[SerializeField] private GameObject _openedBox;
		[SerializeField] private float _dropHeight;
		[SerializeField] private float _dropDuration;
		[SerializeField] private float _shakeDuration;
		[SerializeField] private Vector3 _shakeStrength;

		public void Initialize()
		{
			transform.DOKill();
			_closedBox.SetActive(true);
			_openedBox.SetActive(false);
		}

		public void Drop()
		{
			transform.localPosition = Vector3.up * _dropHeight;
			transform.DOLocalMove(Vector3.zero, _dropDuration).SetEase(Ease.OutBack);
		}

		public void Open()
		{
			_closedBox.SetActive(false);
			_openedBox.SetActive(true);
		}

		public void Shake()
		{
			// Completes a running drop or shake first, so shakes never stack.
			transform.DOKill(true);
			transform.DOShakeRotation(_shakeDuration, _shakeStrength, 10, 90, true);
		}
	}
}
