/*
 * Extends the user model with three squads of character ids, the selected squad index, a streak
 * counter and battle fields, persisted through JSON. Out-of-range squad reads give null or an
 * empty string, while setSquadMember indexes directly and throws on bad positions.
 */
using zaltanix.corebase.user;
using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.User
{
    public class ZombiesWarUserModel : UserModel
    {
        [JsonProperty] internal int CurrentSquadIndex;
        
        /// <summary>
        /// Rows start null until set or deserialized, so getSquad can return null even for a valid
        /// index.
        /// </summary>
        [JsonProperty] internal string[][] squads = new string[3][];

        public string[] getSquad(int squad)
        {
            if (squad < squads.Length)
            {
                return squads[squad];
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string when the squad or position is missing, but a stored null member
        /// is returned as null.
        /// </summary>
        public string getSquadMember(int squad, int member)
        {
            string[] allMembers = getSquad(squad);

            if (allMembers != null)
            {
                if (member < allMembers.Length)
                {
                    return allMembers[member];
                }
                else
                {
                    return string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Indexes at or past the end are ignored; negative indexes throw.
        /// </summary>
        internal void setSquad(int squad, string[] members)
        {
            if (squad < squads.Length)
            {
                squads[squad] = members;
            }
        }
        /// <summary>
        /// Replaces the whole array, so the number of squads can change.
        /// </summary>
        internal void setAllSquads(string[][] allSquads)
        {
            squads = allSquads;
        }

        internal void setSquadMember(int squad, int position, string member)
        {
            squads[squad][position] = member;
        }

        public string[] CurrentSquad
        {
            get
            {
                if (CurrentSquadIndex < squads.Length)
                {
                    return squads[CurrentSquadIndex];
                }

                return null;
            }
        }

        public int gameplayLevel { get; set; }
        public string lastBattleToken;
        
        /// <summary>
        /// A null streak in JSON is skipped on load, keeping the current value.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int streak;

    }
}
