namespace Zaltanix.Core.Game.Funnel
{
    /// <summary>
    /// The local player's funnel: whether there is one and its configured name.
    /// </summary>
    public interface IFunnelSystem
    {
        bool HasFunnel { get; }
        string FunnelId { get; }
    }
}
