/*
 * Marker interface for event listeners; it declares no members.
 */
namespace Zaltanix.Messaging
{
    public interface IEventListener
    {
    }
}
