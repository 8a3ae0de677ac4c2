using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using R3;

namespace zaltanix.corebase.user {
    /// <summary>
    /// The player's account: ids, nick, elo, clan, funnel and resource amounts. Nick, elo and
    /// each resource amount are reactive; JSON reads and writes their plain values.
    /// </summary>
    public class UserModel {
        [JsonProperty] public string id_user;
        [JsonProperty] public string clanName;
        [JsonProperty] public IDictionary<string, string> clanVisuals;
        [JsonProperty] public int funnel = -1;

        [JsonIgnore] public readonly ReactiveProperty<string> nick = new ReactiveProperty<string>(string.Empty);
        [JsonIgnore] public readonly ReactiveProperty<int> elo = new ReactiveProperty<int>();

        readonly Dictionary<string, ReactiveProperty<int>> _resources = new Dictionary<string, ReactiveProperty<int>>();

        [JsonProperty("nick")]
        string NickValue {
            get { return nick.Value; }
            set { nick.Value = value; }
        }

        [JsonProperty("elo")]
        int EloValue {
            get { return elo.Value; }
            set { elo.Value = value; }
        }

        [JsonProperty("resources", ObjectCreationHandling = ObjectCreationHandling.Replace)]
        Dictionary<string, int> ResourceValues {
            get { return _resources.ToDictionary(pair => pair.Key, pair => pair.Value.Value); }
            set {
                foreach (KeyValuePair<string, int> pair in value) {
                    GetResource(pair.Key).Value = pair.Value;
                }
            }
        }

        /// <summary>
        /// The amount of a resource; one the player never had starts at 0.
        /// </summary>
        public ReactiveProperty<int> GetResource(string resourceId) {
            ReactiveProperty<int> amount;
            if (!_resources.TryGetValue(resourceId, out amount)) {
                amount = new ReactiveProperty<int>();
                _resources[resourceId] = amount;
            }
            return amount;
        }

        public void Load(string json) {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
