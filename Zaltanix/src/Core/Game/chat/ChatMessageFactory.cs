/*
 * Zenject factory for chat messages; DIChatInstaller binds it to build ChatMessage.
 */
namespace zaltanix.core.game.chat {
    public class ChatMessageFactory : Zenject.Factory<IChatMessage> {
    }
}
