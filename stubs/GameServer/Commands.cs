// Stand-in for the game's web server (not available here): what each command does to the
// session's player and what it answers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal static class Commands
    {
        private const int EloK = 32;
        private const int SpinFragments = 5;

        public static Dictionary<string, Func<Player, NameValueCollection, object>> For(GameServerHost host) =>
            new Dictionary<string, Func<Player, NameValueCollection, object>>
            {
                ["/Battle/Start"] = (p, f) => StartBattle(p, f, host.FindById(f["enemyId"])?.Elo ?? p.Elo),
                ["/Battle/StartSolo"] = (p, f) => StartBattle(p, f, Int(f, "elo")),
                ["/Battle/End"] = EndBattle,
                ["/Battle/EndSolo"] = EndBattle,
                ["/Battle/Cancel"] = (p, f) =>
                {
                    if (p.BattleToken == null)
                    {
                        throw new Refusal("no battle to cancel");
                    }

                    p.BattleToken = null;
                    return new { };
                },
                ["/Chests/StartOpen"] = (p, f) =>
                {
                    var chest = Closed(p, f);
                    chest.StartOpen = Int(f, "time");
                    chest.FinishOpen = chest.StartOpen + OpenSeconds(host, chest);
                    return State(p, new { }, chests: true);
                },
                ["/Chests/OpenInstantly"] = (p, f) =>
                {
                    var chest = Closed(p, f);
                    Charge(p, Premium(host), PremiumFor(host, OpenSeconds(host, chest)));
                    return Open(host, p, f);
                },
                ["/Chests/FinishOpen"] = (p, f) => Open(host, p, f, Ready(p, f)),
                ["/Chests/OpenWithVideo"] = (p, f) => Open(host, p, f, Opening(p, f)),
                ["/Chests/FinishOpenFree"] = (p, f) => Open(host, p, f, ChestOf(p, f).Free ? Ready(p, f) : throw new Refusal("not a free chest")),
                ["/Chests/FinishOpenInstantly"] = (p, f) =>
                {
                    var left = Opening(p, f).FinishOpen.Value - Int(f, "time");
                    Charge(p, Premium(host), PremiumFor(host, left > 0 ? left : throw new Refusal("chest already open")));
                    return Open(host, p, f);
                },
                // The test chest is of the template that takes longest to open, to try the timers on; it
                // takes the first free slot and is won in the first arena.
                ["/Chests/GenerateTest"] = (p, f) =>
                {
                    var template = (host.Static["chests"] as JObject)?.Properties().OrderByDescending(c => (int?)c.Value["time_to_open"] ?? 0)
                        .FirstOrDefault()?.Name ?? throw new Refusal("no chest templates");
                    var slot = 0;
                    while (p.Chests.Values.Any(c => c.Slot == slot.ToString()))
                    {
                        slot++;
                    }

                    p.Chests["test" + ++p.ChestsMade] = new Chest
                    {
                        Template = template,
                        Slot = slot.ToString(),
                        Arena = (host.Static["arenas"] as JObject)?.Properties().FirstOrDefault()?.Name,
                        CreationTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    };
                    return State(p, new { }, chests: true);
                },
                // A spin gives fragments of the characters a player can use, in turn.
                ["/Gacha/Spin"] = (p, f) =>
                {
                    var spin = host.Static["gacha_spins"]?[f["spin"] ?? ""] ?? throw new Refusal("unknown spin");
                    var now = DateTime.UtcNow;
                    if (!(bool)spin["active"] || now < (DateTime)spin["start_date"] || now >= (DateTime)spin["end_date"])
                    {
                        throw new Refusal("spin not available");
                    }

                    var characters = (host.Static["characters"] as JObject)?.Properties().Where(c => (bool?)c.Value["Usable"] == true).Select(c => c.Name).ToArray();
                    if (characters == null || characters.Length == 0)
                    {
                        throw new Refusal("no characters to give");
                    }

                    Charge(p, (string)spin["resource"], (int)spin["amount"]);

                    var id = characters[p.Spins++ % characters.Length];
                    var isNew = !p.Characters.ContainsKey(id);
                    if (isNew)
                    {
                        p.Characters[id] = new Character();
                    }

                    p.Characters[id].Fragments += SpinFragments;
                    var prize = new Prize { type = "CHARACTERS", json = "Characters/" + id, value = SpinFragments, characters_created = isNew ? new[] { id } : new string[0] };
                    return State(p, new { prizes = new[] { prize } }, resources: true, characters: true);
                },
                ["/Character/LevelUp"] = (p, f) =>
                {
                    var id = f["characterId"] ?? "";
                    var character = p.Characters.TryGetValue(id, out var c) ? c : throw new Refusal("unknown character");
                    var template = host.Static["characters"]?[id];
                    var next = character.Level + 1;
                    if (template?["EvolutionQuantity"]?[next] == null)
                    {
                        throw new Refusal("no next level");
                    }

                    var fragments = (int)template["EvolutionQuantity"][next];
                    if (character.Fragments < fragments)
                    {
                        throw new Refusal("not enough fragments");
                    }

                    Charge(p, (string)template["EvolutionResources"][next], (int)template["EvolutionAmount"][next]);
                    character.Fragments -= fragments;
                    character.Level = next;
                    return State(p, new { level = next }, resources: true);
                },
            };

        /// <summary>The answer also sets the token on the client's player, which sends it back at the end.</summary>
        private static object StartBattle(Player p, NameValueCollection f, int enemyElo)
        {
            Int(f, "time");
            p.BattleToken = Guid.NewGuid().ToString("N");
            p.EnemyElo = enemyElo;
            return new { lastBattleToken = p.BattleToken, player = new { lastBattleToken = p.BattleToken } };
        }

        /// <summary>
        /// Elo change with K = 32 against the rival's rating; a win gives 30 gold, a draw 10. A win
        /// extends a winning streak or starts one at 1, a loss a losing one or starts one at -1, a draw
        /// ends it. The answer also updates the client's player elo and streak.
        /// </summary>
        private static object EndBattle(Player p, NameValueCollection f)
        {
            if (p.BattleToken == null || f["battleToken"] != p.BattleToken)
            {
                throw new Refusal("wrong battle token");
            }

            var score = f["victory"] switch { "true" => 1.0, "false" => 0.0, "draw" => 0.5, _ => throw new Refusal("bad victory") };
            var expected = 1 / (1 + Math.Pow(10, (p.EnemyElo - p.Elo) / 400.0));
            var eloDelta = (int)Math.Round(EloK * (score - expected));
            p.Elo += eloDelta;
            p.Streak = score == 1 ? Math.Max(p.Streak, 0) + 1 : score == 0 ? Math.Min(p.Streak, 0) - 1 : 0;
            p.BattleToken = null;
            var gold = score == 1 ? 30 : score > 0 ? 10 : 0;
            return new { eloDelta, battleEndGacha = gold > 0 ? new[] { Give(p, "gold", gold) } : new Prize[0], player = new { elo = p.Elo, streak = p.Streak, resources = p.Resources } };
        }

        /// <summary>Premium for a time, rounded up, at the premium_rate of the "time" resource.</summary>
        private static int PremiumFor(GameServerHost host, long seconds) =>
            (int)Math.Ceiling(seconds * ((double?)host.Static["resources"]?["time"]?["premium_rate"] ?? 0));

        /// <summary>The id of the resource flagged premium.</summary>
        private static string Premium(GameServerHost host) =>
            (host.Static["resources"] as JObject)?.Properties().FirstOrDefault(r => (bool?)r.Value["premium"] == true)?.Name ?? throw new Refusal("no premium resource");

        private static int OpenSeconds(GameServerHost host, Chest chest) =>
            (int?)host.Static["chests"]?[chest.Template ?? ""]?["time_to_open"] ?? throw new Refusal("unknown chest template");

        private static Chest ChestOf(Player p, NameValueCollection f) =>
            p.Chests.TryGetValue(f["id"] ?? "", out var chest) ? chest : throw new Refusal("unknown chest");

        private static Chest Closed(Player p, NameValueCollection f) =>
            ChestOf(p, f).FinishOpen == null ? ChestOf(p, f) : throw new Refusal("chest already opening");

        private static Chest Opening(Player p, NameValueCollection f) =>
            ChestOf(p, f).FinishOpen != null ? ChestOf(p, f) : throw new Refusal("chest not opening");

        private static Chest Ready(Player p, NameValueCollection f) =>
            Int(f, "time") >= Opening(p, f).FinishOpen ? ChestOf(p, f) : throw new Refusal("chest not ready");

        /// <summary>Removes the chest and gives its gold: ten plus one per minute of its opening time.</summary>
        private static object Open(GameServerHost host, Player p, NameValueCollection f, Chest chest = null)
        {
            var gold = 10 + OpenSeconds(host, chest ?? ChestOf(p, f)) / 60;
            p.Chests.Remove(f["id"]);
            return State(p, new { prizes = new[] { Give(p, "gold", gold) } }, resources: true, chests: true);
        }

        /// <summary>
        /// The answer with the player's state that the command changed, as the client's call takes it:
        /// the resources into its user ("player"), the chests and characters into its player data
        /// ("dynamicData": player chests by slot, free chests by id, characters by template id).
        /// </summary>
        private static JObject State(Player p, object answer, bool resources = false, bool chests = false, bool characters = false)
        {
            var json = JObject.FromObject(answer);
            if (resources)
            {
                json["player"] = new JObject { ["resources"] = JObject.FromObject(p.Resources) };
            }

            var data = new JObject();
            if (chests)
            {
                data["player_chests"] = new JObject(p.Chests.Where(c => !c.Value.Free).Select(c => new JProperty(c.Value.Slot, ChestData(c.Key, c.Value))));
                data["free_chests"] = new JObject(p.Chests.Where(c => c.Value.Free).Select(c => new JProperty(c.Key, ChestData(c.Key, c.Value))));
            }

            if (characters)
            {
                data["characters"] = new JObject(p.Characters.Select(c => new JProperty(c.Key,
                    new JObject { ["templateId"] = c.Key, ["level"] = c.Value.Level, ["fragments"] = c.Value.Fragments })));
            }

            if (data.Count > 0)
            {
                json["dynamicData"] = data;
            }

            return json;
        }

        private static JObject ChestData(string id, Chest chest)
        {
            var data = new JObject
            {
                ["id"] = id, ["templateId"] = chest.Template, ["arena"] = chest.Arena, ["creationTime"] = chest.CreationTime,
                ["isOpening"] = chest.FinishOpen != null,
            };
            if (chest.FinishOpen != null)
            {
                data["startOpenTime"] = DateTimeOffset.FromUnixTimeSeconds(chest.StartOpen.Value).UtcDateTime;
                data["finishOpenTime"] = DateTimeOffset.FromUnixTimeSeconds(chest.FinishOpen.Value).UtcDateTime;
            }

            return data;
        }

        private static void Charge(Player p, string resource, int amount)
        {
            if (p.Resources.GetValueOrDefault(resource) < amount)
            {
                throw new Refusal("not enough " + resource);
            }

            p.Resources[resource] -= amount;
        }

        private static Prize Give(Player p, string resource, int amount)
        {
            p.Resources[resource] = p.Resources.GetValueOrDefault(resource) + amount;
            return new Prize { json = resource, value = amount };
        }

        private static int Int(NameValueCollection f, string name) =>
            int.TryParse(f[name], out var value) ? value : throw new Refusal("missing " + name);
    }
}
