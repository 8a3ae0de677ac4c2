namespace Zaltanix.Messaging
{
    /// <summary>
    /// Listens to the message bus between Subscribe and UnSubscribe.
    /// </summary>
    public interface IEventListener
    {
        IMessageBus MessageBus { get; }
        bool IsSubscribed { get; }
        void Subscribe();
        void UnSubscribe();
    }
}
