namespace Zaltanix.Messaging
{
    /// <summary>
    /// Publishes its events on the message bus.
    /// </summary>
    public interface IEventNotifier
    {
        IMessageBus MessageBus { get; }
    }
}
