/*
 * Holds the profile of one match participant, exchanged between clients as JSON by
 * MultiplayerMachine and shown on the start-battle screen.
 */
using System.Collections.Generic;

namespace Zaltanix.ZombiesWar.Multiplayer
{
    public class MultiplayerPlayerData
    {
        public string Id;
        public string Name;
        public int Elo;
        public string ClanName;
        public int Level;
        public IDictionary<string,string> ClanVisuals;

        /// <summary>
        /// Used by RequestNewPlayerData, whose result is then filled by JsonConvert.PopulateObject.
        /// </summary>
        public MultiplayerPlayerData()
        {
        }

        public MultiplayerPlayerData(string id, string name, int elo, string clanName, int level, IDictionary<string,string> clanVisuals=null)
        {
            Id = id;
            Name = name;
            Elo = elo;
            Level = level;
            ClanName = clanName;
            ClanVisuals = clanVisuals;
        }
    }
}
