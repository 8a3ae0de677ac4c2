/*
 * Extends the generic static game model with bot configs, chapters and a pairwise bot-advantage
 * table, all read from JSON. Assigning botWeights during deserialization also builds an index from
 * each entry's key to its number. GetBotAdvantage uses that number to look up a position in the
 * other entry's advantages array. Chapter lookups give null for unknown ids, and the all-chapters
 * call copies the values into a new list.
 */
using System.Collections.Generic;
using Zaltanix.Assets.Game.Scripts.Factory.Character;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.inapp;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using zaltanix.coreserver.friends;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Items;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.ZombieWar.Game.Model
{
    public class ZombieWarGameStaticModel : GameStaticModel<
        InAppStaticModel,
        ZombieWarIngameStaticModel,
        zaltanix.resources.ResourceStaticModel,
        ZombiesWarCharacterStaticModel,
        LevelingStaticModel,
        Zaltanix.ZombiesWar.Model.Items.ItemStaticModel,
        BuildingStaticModel,
        InventoryStaticModel,
        ZombieWarConfigModel,
        GachaSpinStaticModel,
        BundleModel,
        ArenaStaticModel,
        QuestStaticModel,
        QuestGroupStaticModel>
    {
        /// <summary>
        /// Bot configurations keyed by id; BotGenerator picks among those whose streak bounds
        /// include the player's streak.
        /// </summary>
        [JsonProperty("botList")] public Dictionary<string, BotConfig> BotList = new Dictionary<string, BotConfig>();

        [JsonProperty] private Dictionary<string, ChapterModel> chapters = new Dictionary<string, ChapterModel>();
        private Dictionary<string, BotWeightEntry> _botWeights;

        /// <summary>
        /// Built only by the botWeights setter, so it stays null until botWeights is assigned, and
        /// GetBotAdvantage would throw on that null map.
        /// </summary>
        private Dictionary<string, int> _characterTemplateToBotIndex;

        [JsonProperty("botWeights")]
        private Dictionary<string, BotWeightEntry> botWeights
        {
            get { return _botWeights; }
            set
            {
                _botWeights = value;
                _characterTemplateToBotIndex = new Dictionary<string, int>();

                foreach (KeyValuePair<string,BotWeightEntry> pair in value)
                {
                    if (!_characterTemplateToBotIndex.ContainsKey(pair.Key))
                    {
                        _characterTemplateToBotIndex[pair.Key] = pair.Value.number;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a's advantage over b: a's advantages entry at b's number, else the negated entry
        /// of b's array at a's number, else 0. Example: a numbered 0 with advantages [0, 0.3] and b
        /// numbered 1 gives 0.3; if a's array had length 1 and b's advantages were [0.2], the
        /// result would be -0.2.
        /// </summary>
        public float GetBotAdvantage(string a, string b)
        {
            // Keys missing from the weight table count as neutral, giving 0 rather than throwing.
            if (!_characterTemplateToBotIndex.ContainsKey(a))
            {
                return 0;
            }

            if (!_characterTemplateToBotIndex.ContainsKey(b))
            {
                return 0;
            }

            int i = _characterTemplateToBotIndex[a];
            int j = _characterTemplateToBotIndex[b];

            if (_botWeights[a].advantages.Length>j)
            {
                return _botWeights[a].advantages[j];
            }
            
            if (_botWeights[b].advantages.Length>i)
            {
                return _botWeights[b].advantages[i]*-1;
            }

            return 0;
        }

        /// <summary>
        /// Unknown chapter ids yield null, so callers must check the result.
        /// </summary>
        public ChapterModel GetChapter(string chapterId)
        {
            if (chapters.ContainsKey(chapterId))
            {
                return chapters[chapterId];
            }

            return null;
        }

        /// <summary>
        /// The result is a new list, so callers may change it without touching the stored chapters.
        /// </summary>
        public List<ChapterModel> GetAllChapters()
        {
            List<ChapterModel> result = new List<ChapterModel>();

            foreach (string key in chapters.Keys)
            {
                result.Add(chapters[key]);
            }

            return result;
        }
    }
}
