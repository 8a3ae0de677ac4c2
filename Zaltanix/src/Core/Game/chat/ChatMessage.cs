/*
 * Mutable chat message record. The parameterless constructor lets ChatMessageFactory create an
 * empty instance, and SetData then fills all six properties in one call.
 */
namespace zaltanix.core.game.chat {
    public class ChatMessage : IChatMessage {
        public ChatMessage() {
        }

        public string SenderId {
            get; 
            set;
        }

        public string MessageText {
            get; 
            set;
        }

        public int Elo {
            get;
            set;
        }
        
        public int Level {
            get;
            set; 
        }
        
        public int TimeStamp {
            get;
            set;
        }
        
        public string ClanId {
            get;
            set;
        }

        /// <summary>
        /// The arguments put clanId before time, which is not the order the properties are declared
        /// in.
        /// </summary>
        public void SetData(string senderId, string message, int elo, int level, string clanId, int time) {
            SenderId = senderId;
            MessageText = message;
            Elo = elo;
            Level = level;
            ClanId = clanId;
            TimeStamp = time;
        }
    }
}
