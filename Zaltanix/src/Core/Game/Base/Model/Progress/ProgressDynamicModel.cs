/*
 * Progress dynamic model type; it declares no fields or methods.
 */
namespace Zaltanix.Core.Game.Base.Model.Progress
{
    public class ProgressDynamicModel
    {
    }
}
