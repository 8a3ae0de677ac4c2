using System;
using System.Collections.Generic;

namespace Zaltanix.Messaging
{
    /// <summary>
    /// Delivers an event to the handlers of its runtime type, in subscription order. A handler
    /// unsubscribed while an event is being delivered is skipped; one subscribed meanwhile gets
    /// the next event.
    /// </summary>
    public class MessageBus : IMessageBus
    {
        private readonly Dictionary<Type, List<Action<IMessageBusEvent>>> _handlers =
            new Dictionary<Type, List<Action<IMessageBusEvent>>>();

        public void Notify<T>(T busEvent) where T : IMessageBusEvent
        {
            if (busEvent == null || !_handlers.TryGetValue(busEvent.GetType(), out var handlers))
            {
                return;
            }

            foreach (var handler in handlers.ToArray())
            {
                if (handlers.Contains(handler))
                {
                    handler(busEvent);
                }
            }
        }

        public void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            if (!_handlers.TryGetValue(typeof(T), out var handlers))
            {
                _handlers[typeof(T)] = handlers = new List<Action<IMessageBusEvent>>();
            }

            handlers.Add(handler);
        }

        public void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            if (_handlers.TryGetValue(typeof(T), out var handlers))
            {
                handlers.Remove(handler);
            }
        }
    }
}
