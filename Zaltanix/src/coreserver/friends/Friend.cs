/*
 * Friend data holders. Friend is a read-only record whose fields can only be filled by Json.NET
 * deserialization. FriendModel and SuggestedFriendsModel each keep a friends dictionary, a
 * last_refresh value and a count backed by a UniRx ReactiveProperty.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using Newtonsoft.Json;
using UniRx;

namespace zaltanix.coreserver.friends {
    public class Friend {
        [JsonProperty] public readonly string Nick;

        [JsonProperty] public readonly string Avatar;

        [JsonProperty] public readonly int Level;

        [JsonProperty] public readonly int LastConnection;

        [JsonProperty] public readonly bool todayGifted;
    }

    public class FriendModel {
        public int last_refresh;

        public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();

        readonly ReactiveProperty<int> count = new ReactiveProperty<int>();

        /// <summary>
        /// The count is stored separately, so adding to or removing from friends does not change
        /// it; it must be set explicitly.
        /// </summary>
        public int friendsCount {
            get { return count.Value; }
            set { count.Value = value; }
        }

        /// <summary>
        /// Treats the dictionary key as the nick and returns null when that key is absent.
        /// </summary>
        public Friend GetFriendByNick(string nick) {
            Friend f = null;
            friends.TryGetValue(nick, out f);
            return f;
        }
    }

    public class SuggestedFriendsModel {
        public int last_refresh;

        public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();

        readonly ReactiveProperty<int> count = new ReactiveProperty<int>();

        public int friendsCount {
            get { return count.Value; }
            set { count.Value = value; }
        }
    }
}
