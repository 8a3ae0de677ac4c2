/*
 * Shows floating damage and heal numbers over characters with pooled TextMeshPro labels. Both
 * public methods round the amount, pick a colour and pass the text to Show. Show places a label at
 * the character's position plus _offset, uses DOTween to raise it by _rise over _duration, and
 * then frees it back to the pool. If the pool provides no label, nothing is shown.
 */
using DG.Tweening;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Battle;
using TMPro;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Controllers
{
    /// <summary>
    /// Floating numbers over characters: damage in its type's colour, heals in green with a plus.
    /// Each label rises for _duration seconds, then goes back to its pool.
    /// </summary>
    public class VisualEffectsController : MonoBehaviour
    {
        [SerializeField] private ObjectPool _numbersPool;
        [SerializeField] private Vector3 _offset = new Vector3(0, 2, 0);
        [SerializeField] private float _rise = 1f;
        [SerializeField] private float _duration = 1f;
        [SerializeField] private Color _meleeColor = Color.white;
        [SerializeField] private Color _rangedColor = new Color(1f, 0.92f, 0.016f);
        [SerializeField] private Color _fireColor = new Color(1f, 0.5f, 0f);
        [SerializeField] private Color _healColor = new Color(0f, 1f, 0f);

        public void ShowDamageNumber(CharacterGameplayController character, float amount, EDamageType type)
        {
            // Fire and Ranged get their own colours; every other type, melee included, uses
            // _meleeColor.
            var color = type == EDamageType.Fire ? _fireColor : type == EDamageType.Ranged ? _rangedColor : _meleeColor;
            // Mathf.RoundToInt rounds halves to even, so 2.5 shows as 2 and 3.5 as 4.
            Show(character, Mathf.RoundToInt(amount).ToString(), color);
        }

        public void ShowHealNumber(CharacterGameplayController character, float amount)
        {
            // For example, a heal of 12.4 shows as "+12".
            Show(character, "+" + Mathf.RoundToInt(amount), _healColor);
        }

        private void Show(CharacterGameplayController character, string text, Color color)
        {
            var label = _numbersPool.Provide<TextMeshProUGUI>();
            if (label == null)
                return;

            label.text = text;
            label.color = color;
            // The start point is taken once, so the label does not follow a character that moves.
            var start = character.transform.position + _offset;
            label.transform.position = start;

            // The tween drives a value from 0 to _rise; with the defaults the label ends 3 units
            // above the character's position, 2 from the offset and 1 from the rise.
            DOTween.Sequence()
                .Append(DOTween.To(() => 0f, rise => label.transform.position = start + Vector3.up * rise, _rise, _duration))
                .AppendCallback(() => _numbersPool.Free(label.gameObject));
        }
    }
}
