/*
 * Keeps an in-memory log of battle events heard on the message bus and turns it into JSON on
 * request. The constructor subscribes four handlers that all funnel into Record, which stamps each
 * entry with the battle's elapsed time and appends it in arrival order. SerializeHistory writes
 * out the whole list, and nothing in this class ever removes an entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Model.Battle.Events;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// Records, from the message bus, what happens in a battle and when: cards played, units
    /// deployed, spells cast and deaths.
    /// </summary>
    public class ReplayController
    {
        /// <summary>
        /// One row of the log; Newtonsoft writes these public fields as the JSON keys Time, Event,
        /// Id, Type and Faction.
        /// </summary>
        private class Entry
        {
            public float Time;
            public string Event;
            public int Id;
            public string Type;
            public int Faction;
        }

        private readonly BattleController _battle;
        private readonly List<Entry> _history = new List<Entry>();

        public ReplayController(BattleController battle, IMessageBus messageBus)
        {
            _battle = battle;
            // A card play has no unit or faction yet, so Id and Faction are recorded as -1 and
            // Type holds the card's id.
            messageBus.Subscribe<CardWidget.CardPlayedEvent>(e => Record("CARD_PLAYED", -1, ((CardWidget.CardPlayedEvent)e).Card.id, -1));
            messageBus.Subscribe<CharacterDeployedEvent>(e =>
            {
                var model = ((CharacterDeployedEvent)e).Character.Model;
                Record("DEPLOYED", model.Id, model.TemplateId, model.Faction.Id);
            });
            messageBus.Subscribe<SpellCastedEvent>(e =>
            {
                var spell = ((SpellCastedEvent)e).Spell;
                // A cast event without a spell records nothing.
                if (spell != null)
                {
                    Record("SPELL", spell.Model.GUID, spell.Model.Template.id, spell.Model.Faction.Id);
                }
            });
            messageBus.Subscribe<BattleController.EntityDiesEvent>(e =>
            {
                var model = ((BattleController.EntityDiesEvent)e).Entity;
                Record("DIES", model.Id, model.TemplateId, model.Faction.Id);
            });
        }

        private void Record(string eventName, int id, string type, int faction)
        {
            // The time is read when the event is handled, not taken from the event itself.
            _history.Add(new Entry { Time = _battle.ElapsedTime, Event = eventName, Id = id, Type = type, Faction = faction });
        }

        public string SerializeHistory()
        {
            // Produces a JSON array of entries, oldest first; an empty log gives an empty array.
            return JsonConvert.SerializeObject(_history);
        }
    }
}
