using Zaltanix.Messaging;

namespace zaltanix.tutorial
{
    /// <summary>Tells the tutorial that something it may be waiting for happened.</summary>
    public class TutorialMessageEvent : IMessageBusEvent
    {
        public readonly MESSAGE_EVENTS Message;

        public TutorialMessageEvent(MESSAGE_EVENTS message)
        {
            Message = message;
        }
    }
}
