using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Decks;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// The offline opponent. It plays BattleData.botDeck at botDeckLevel with its own water, which
    /// grows like the player's, through the same deploy path as the player. It thinks every few
    /// seconds and sooner after the player deploys: units go to a random point of its area,
    /// spells onto one of the player's units.
    /// </summary>
    public class BotController : MonoBehaviour
    {
        private const int HandSize = 4;

        [SerializeField]
        private BattleController _battle;
        [SerializeField]
        private float _minThinkTime = 2f;
        [SerializeField]
        private float _maxThinkTime = 4f;
        [SerializeField]
        private float _reactionTime = 0.5f;

        private BattleData _battleData;
        private readonly List<ZombiesWarCharacterStaticModel> _cards = new List<ZombiesWarCharacterStaticModel>();
        private float _water;
        private float _thinkTimer;
        private bool _stopped;

        [Inject]
        public void InjectDependencies(BattleData battleData)
        {
            _battleData = battleData;
        }

        public void Initialize()
        {
            _stopped = true;
            _cards.Clear();
        }

        /// <summary>
        /// Deals the bot's deck in random order. Without a generated deck the bot plays the
        /// given one.
        /// </summary>
        public void ResetBotData(DeckModel deck)
        {
            var ids = _battleData.botDeck ?? deck.Cards.ToArray();
            _cards.Clear();
            _cards.AddRange(ids.OrderBy(id => Random.Range(0f, 1f)).Select(id => _battle.Characters.FindDefinition(id)).Where(card => card != null));
            _water = _battleData.WaterInitialAmount;
            _thinkTimer = Random.Range(_minThinkTime, _maxThinkTime);
            _stopped = false;
        }

        /// <summary>
        /// The player deployed: the bot answers after its reaction time.
        /// </summary>
        public void Turn()
        {
            _thinkTimer = Mathf.Min(_thinkTimer, _reactionTime);
        }

        public void Tick(double time, float deltaTime)
        {
            if (_stopped)
            {
                return;
            }

            _water = Mathf.Min(_battleData.WaterCapacity, _water + _battleData.WaterProductionRate * deltaTime);
            _thinkTimer -= deltaTime;
            if (_thinkTimer > 0)
            {
                return;
            }

            _thinkTimer = Random.Range(_minThinkTime, _maxThinkTime);
            PlayCard();
        }

        public void StopBot()
        {
            _stopped = true;
        }

        /// <summary>
        /// Plays a random affordable card of the first HandSize ones; the played card goes to the
        /// back of the deck.
        /// </summary>
        private void PlayCard()
        {
            var affordable = _cards.Take(HandSize).Where(card => card.WaterCost <= _water).ToList();
            if (affordable.Count == 0)
            {
                return;
            }

            var card = affordable[Random.Range(0, affordable.Count)];
            int level;
            if (_battleData.botDeckLevel == null || !_battleData.botDeckLevel.TryGetValue(card.id, out level))
            {
                level = 0;
            }

            var faction = _battle.EnemyFaction;
            var position = card.Type == ECardType.Spell ? SpellTarget() : _battle.Areas.RandomPoint(_battle.Areas.EnemyArea);
            _water -= card.WaterCost;
            _cards.Remove(card);
            _cards.Add(card);
            _battle.Deck.Deploy(faction, card, level, position);
        }

        private Vector3 SpellTarget()
        {
            var targets = _battle.Characters.Where(c => CharactersController.IsValid(c) && c.Model.Faction == _battle.PlayerFaction).ToList();
            return targets.Count > 0
                ? targets[Random.Range(0, targets.Count)].transform.position
                : _battle.PlayerFaction.MainVehicle.View.Body.position;
        }
    }
}
