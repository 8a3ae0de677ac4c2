using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Decks;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.User;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// The local player's deck and hand. Cards cycle: a played card goes to the back of the draw
    /// pile and the next card of the pile fills its slot.
    /// </summary>
    public class DeckController : MonoBehaviour
    {
        [SerializeField]
        private CardWidget[] _slots;
        [SerializeField]
        private float _cardShowTime = 0.15f;

        private BattleController _battle;
        private BattleData _battleData;
        private ZombiesWarUserModel _player;
        private readonly Queue<ZombiesWarCharacterStaticModel> _drawPile = new Queue<ZombiesWarCharacterStaticModel>();
        // Played cards whose spawn has not billed them yet: their water and their slots are held.
        private readonly List<ZombiesWarCharacterStaticModel> _held = new List<ZombiesWarCharacterStaticModel>();

        [Inject]
        public void InjectDependencies(BattleController battle, BattleData battleData, [Inject(Id = "localplayer")] ZombiesWarUserModel player)
        {
            _battle = battle;
            _battleData = battleData;
            _player = player;
        }

        public DeckModel Deck { get; private set; }

        /// <summary>
        /// One entry per slot; empty slots are null.
        /// </summary>
        public IEnumerable<ZombiesWarCharacterStaticModel> CardsInHand => _slots.Select(slot => slot.Card);

        /// <summary>
        /// Starts from the deck the battle will use (the forced one or the current squad) with an
        /// empty hand, so the bot can be set up before the hand is dealt.
        /// </summary>
        public void Initialize()
        {
            Deck = new DeckModel(_battleData.IsDeckForced ? _battleData.ForcedDeck : _player.CurrentSquad);
            _drawPile.Clear();
            _held.Clear();
            foreach (var slot in _slots)
            {
                slot.Bind(this, null);
                slot.SetLocked(false, false);
            }
        }

        /// <summary>
        /// The cards of initialDraw come first, in their order; the rest of the deck follows in random
        /// order. Ids without a definition are dropped.
        /// </summary>
        public void Shuffle(DeckModel deck, string[] initialDraw = null)
        {
            Deck = deck;
            var rest = new List<string>(deck.Cards);
            var order = new List<string>();
            foreach (var card in initialDraw ?? new string[0])
            {
                if (rest.Remove(card))
                {
                    order.Add(card);
                }
            }
            while (rest.Count > 0)
            {
                int index = Random.Range(0, rest.Count);
                order.Add(rest[index]);
                rest.RemoveAt(index);
            }

            _drawPile.Clear();
            foreach (var definition in order.Select(card => _battle.Characters.FindDefinition(card)).Where(definition => definition != null))
            {
                _drawPile.Enqueue(definition);
            }
        }

        /// <summary>
        /// Deals a card into every slot; the returned sequence fades them in one after another.
        /// </summary>
        public Sequence CreateInitialHand()
        {
            var sequence = DOTween.Sequence();
            foreach (var slot in _slots)
            {
                slot.CanvasGroup.alpha = 0;
                DrawNextCard();
                sequence.Append(slot.CanvasGroup.DOFade(1, _cardShowTime));
            }
            return sequence;
        }

        public void RemoveCardFromHand(ZombiesWarCharacterStaticModel card)
        {
            _held.Remove(card);
            var slot = _slots.FirstOrDefault(s => s.Card != null && s.Card == card);
            if (slot == null)
            {
                return;
            }
            slot.Bind(this, null);
            _drawPile.Enqueue(card);
        }

        /// <summary>
        /// Fills the first empty slot; does nothing when the hand is full or the pile is empty.
        /// </summary>
        public void DrawNextCard()
        {
            var slot = _slots.FirstOrDefault(s => s.Card == null);
            if (slot != null && _drawPile.Count > 0)
            {
                slot.Bind(this, _drawPile.Dequeue());
            }
        }

        public void LockCardSlot(int index, bool dim)
        {
            _slots[index].SetLocked(true, dim);
        }

        public void UnlockCardSlot(int index)
        {
            _slots[index].SetLocked(false, false);
        }

        public void Tick(double time, float deltaTime)
        {
            foreach (var slot in _slots)
            {
                slot.Refresh(CanPlay(slot.Card));
            }
        }

        /// <summary>
        /// The player's drop of a card: refused while the battle is paused or not running, on a
        /// locked or empty slot, on a card still held, or without its water over what the held cards
        /// will take. The card plays at the player's level and is held until its spawn or cast bills it.
        /// </summary>
        internal bool PlayCard(CardWidget slot, Vector3 position)
        {
            var card = slot.Card;
            if (!_battle.IsPlaying || _battle.IsPaused || slot.IsLocked || !CanPlay(card))
            {
                return false;
            }

            _held.Add(card);
            var instance = _battle.Characters.FindInstance(card.id);
            Deploy(_battle.PlayerFaction, card, instance != null ? instance.level : 0, position);
            _battle.MessageBus.Notify<CardWidget.CardPlayedEvent>(new CardWidget.CardPlayedEvent(card, position));
            return true;
        }

        /// <summary>
        /// The spawn path every side uses: spells are cast from the faction's vehicle at the
        /// position, units are spawned on every client through the network, heading for the
        /// enemy's vehicle.
        /// </summary>
        internal void Deploy(IFaction faction, ZombiesWarCharacterStaticModel card, int level, Vector3 position)
        {
            int guid = _battle.Characters.GenerateGUID(faction);
            Vector3 target = _battle.Factions.FindEnemyFactionOf(faction.Id).MainVehicle.View.Body.position;

            if (card.Type == ECardType.Spell)
            {
                _battle.CastSpell(guid, card.id, level, faction.MainVehicle.View.Body.position, position, faction.Id);
                return;
            }

            _battle.Network.photonView.RPC("RPCDeployCard", PhotonTargets.All, guid, faction.Id, card.id, level, position,
                (target - position).normalized, target, _battle.Network.NextSafeTime);
        }

        private bool CanPlay(ZombiesWarCharacterStaticModel card)
        {
            if (card == null || _held.Contains(card))
            {
                return false;
            }

            float heldWater = 0;
            foreach (var held in _held)
            {
                heldWater += held.WaterCost;
            }
            return _battle.Resources.HasWater(heldWater + card.WaterCost);
        }
    }
}
