/*
 * Chat message contract exposing its text for reading and writing.
 */
namespace zaltanix.core.game.chat {
    public interface IChatMessage {
        string MessageText { get; set; }
    }
}
