using System;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Characters
{
    /// <summary>
    /// Plays the resurrection animation and reports when it has ended, _duration seconds later.
    /// </summary>
    public class ResurrectionAnimationBinder : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private string _trigger = "Resurrect";
        [SerializeField] private float _duration = 1f;

        public void Resurrect(Action onResurrected)
        {
            if (_animator != null)
                _animator.SetTrigger(_trigger);

            DOTween.Sequence()
                .AppendInterval(_duration)
                .AppendCallback(() => onResurrected?.Invoke());
        }
    }
}
