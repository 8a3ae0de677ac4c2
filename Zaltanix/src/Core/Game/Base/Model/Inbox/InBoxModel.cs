/*
 * Inbox model type; it declares no fields or methods.
 */
namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    public class InBoxModel
    {
    }
}
