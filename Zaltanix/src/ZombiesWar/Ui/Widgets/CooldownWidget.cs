/*
 * Shows an icon's cooldown progress by setting the fill amount on its images. It switches a set of
 * images between a cooldown material and a normal material, and plays a sound when the cooldown
 * starts and when it finishes. SetProgress changes state only when progress crosses the value 1.
 */
using Zaltanix.Core.Game.Audio;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class CooldownWidget : MonoBehaviour
    {
        [SerializeField]
        private Image[] _fillableIcons;
        [SerializeField]
        private Image[] _colorableImages;
        [SerializeField]
        private Material _normalMaterial;
        [SerializeField]
        private Material _cooldownMaterial;
        [SerializeField]
        private bool _invertProgress;

        [Header("Sounds")]
        [SerializeField]
        private string _cooldownStartsSound;
        [SerializeField]
        private string _cooldownFinishesSound;


        public bool IsInCooldown { get; private set; }


        private AudioSystem _audioSystem;

        [Inject]
        public void InjectDependencies(AudioSystem audioSystem)
        {
            this._audioSystem = audioSystem;
        }

        /// <summary>
        /// value runs up to 1, where 1 means ready. With _invertProgress set, 0.25 fills the icons
        /// to 0.75.
        /// </summary>
        public void SetProgress(float value)
        {
            float progress = this._invertProgress ? 1f - value : value;

            foreach (Image icon in this._fillableIcons)
            {
                icon.fillAmount = progress;
            }

            // Materials and sounds change only when the state flips, so repeated calls while
            // cooling down are silent. IsInCooldown starts false, so a first value of 1 changes
            // nothing.
            if (value < 1f && !this.IsInCooldown)
            {
                this.IsInCooldown = true;
                this.AsCooldown();
            }
            else if (value >= 1f && this.IsInCooldown)
            {
                this.IsInCooldown = false;
                this.AsNormal();
            }
        }

        /// <summary>
        /// Called directly, this swaps the material and plays the sound but leaves IsInCooldown
        /// unchanged.
        /// </summary>
        public void AsCooldown()
        {
            this.AsGreyscale();

            // An empty sound name turns the start sound off.
            if (!string.IsNullOrEmpty(this._cooldownStartsSound))
            {
                this._audioSystem.Play(this._cooldownStartsSound);
            }
        }

        public void AsNormal()
        {
            this.AsColor();

            if (!string.IsNullOrEmpty(this._cooldownFinishesSound))
            {
                this._audioSystem.Play(this._cooldownFinishesSound);
            }
        }

        public void AsGreyscale()
        {
            foreach(Image image in this._colorableImages)
            {
                image.material = this._cooldownMaterial;
            }
        }

        public void AsColor()
        {
            foreach (Image image in this._colorableImages)
            {
                image.material = this._normalMaterial;
            }
        }
    }
}
