/*
 * Marker interface for MVC models; it declares no members.
 */
namespace Zaltanix.Frameworks.MVC
{
    public interface IModel
    {
    }
}
