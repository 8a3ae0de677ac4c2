using Zaltanix.Messaging;

namespace zaltanix.chests {
    /// <summary>
    /// The player's chests changed (an opening started or a chest was opened); slots redraw.
    /// </summary>
    public class ChestEvent : IMessageBusEvent {
    }
}
