using System;

namespace Zaltanix.Messaging
{
    /// <summary>
    /// Publish/subscribe by event type: Notify hands the event to every handler subscribed to its
    /// type.
    /// </summary>
    public interface IMessageBus
    {
        void Notify<T>(T busEvent) where T : IMessageBusEvent;
        void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
        void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
    }
}
