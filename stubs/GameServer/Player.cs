// Stand-in for the game's web server (not available here): the state it keeps for a player.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Player
    {
        public readonly string Session = Guid.NewGuid().ToString("N");
        public readonly string Id = Guid.NewGuid().ToString("N").Substring(0, 12);
        public int Elo = 1000;
        /// <summary>Wins in a row (positive) or losses in a row (negative); 0 after a draw.</summary>
        public int Streak;
        public readonly Dictionary<string, int> Resources = new Dictionary<string, int>();
        /// <summary>By chest id.</summary>
        public readonly Dictionary<string, Chest> Chests = new Dictionary<string, Chest>();
        /// <summary>By template id.</summary>
        public readonly Dictionary<string, Character> Characters = new Dictionary<string, Character>();

        internal string BattleToken;
        internal int EnemyElo;
        internal int ChestsMade;
        internal int Spins;

        /// <summary>A new player as the game's new-player files describe it (user and player data JSON).</summary>
        internal Player(JObject user, JObject data)
        {
            Elo = (int?)user?["elo"] ?? Elo;
            Streak = (int?)user?["streak"] ?? 0;
            foreach (var resource in (user?["resources"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                Resources[resource.Name] = (int)resource.Value;
            }

            foreach (var (section, free) in new[] { ("player_chests", false), ("free_chests", true) })
            {
                foreach (var slot in (data?[section] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    var chest = slot.Value;
                    var opening = (bool?)chest["isOpening"] ?? false;
                    Chests[(string)chest["id"]] = new Chest
                    {
                        Template = (string)chest["templateId"],
                        Free = free,
                        Slot = free ? null : slot.Name,
                        Arena = (string)chest["arena"],
                        CreationTime = (int?)chest["creationTime"] ?? 0,
                        StartOpen = opening ? Unix(chest["startOpenTime"]) : (long?)null,
                        FinishOpen = opening ? Unix(chest["finishOpenTime"]) : (long?)null,
                    };
                }
            }

            foreach (var character in (data?["characters"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                Characters[character.Name] = new Character { Level = (int?)character.Value["level"] ?? 1, Fragments = (int?)character.Value["fragments"] ?? 0 };
            }
        }

        private static long Unix(JToken time) => new DateTimeOffset(DateTime.SpecifyKind((DateTime)time, DateTimeKind.Utc)).ToUnixTimeSeconds();
    }

    public class Chest
    {
        public string Template;
        public bool Free;
        /// <summary>The inventory slot of a chest that is not free.</summary>
        public string Slot;
        public string Arena;
        public int CreationTime;
        /// <summary>Unix seconds the opening started and ends; null while the chest is not opening.</summary>
        public long? StartOpen;
        public long? FinishOpen;
    }

    public class Character
    {
        public int Level = 1;
        public int Fragments;
    }

    /// <summary>A prize as the client reads it: the resource or template id in json, the amount in value.</summary>
    internal class Prize
    {
        public string type = "RESOURCES";
        public string json;
        public int value;
        public string[] characters_created = new string[0];
    }
}
