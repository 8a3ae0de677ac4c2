namespace Zaltanix.Messaging
{
    /// <summary>
    /// Marker for anything published on the message bus.
    /// </summary>
    public interface IMessageBusEvent
    {
    }
}
