/*
 * Marker interface for event notifiers; it declares no members.
 */
namespace Zaltanix.Messaging
{
    public interface IEventNotifier
    {
    }
}
