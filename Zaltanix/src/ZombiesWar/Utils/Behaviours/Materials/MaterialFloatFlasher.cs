using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Materials
{
    /// <summary>
    /// Hit flash: sets a float of the renderer's material to _flashValue and eases it back to 0.
    /// </summary>
    public class MaterialFloatFlasher : MonoBehaviour
    {
        [SerializeField] private Renderer _renderer;
        [SerializeField] private string _property = "_FlashAmount";
        [SerializeField] private float _flashValue = 1f;
        [SerializeField] private float _duration = 0.15f;

        private Tween _tween;

        public void Flash()
        {
            if (_renderer == null)
                return;

            var material = _renderer.material;
            _tween?.Kill();
            _tween = DOTween.To(() => _flashValue, value => material.SetFloat(_property, value), 0f, _duration);
        }
    }
}
