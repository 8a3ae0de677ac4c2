namespace zaltanix.core.game.chat {
    /// <summary>
    /// One chat line as the chat code passes it around; ChatMessage is the plain implementation.
    /// </summary>
    public interface IChatMessage {
        string SenderId { get; set; }
        string MessageText { get; set; }
        int Elo { get; set; }
        int Level { get; set; }
        int TimeStamp { get; set; }
        string ClanId { get; set; }

        void SetData(string senderId, string message, int elo, int level, string clanId, int time);
    }
}
