namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Base of every event handed to an IAnalyticsProvider.
    /// </summary>
    public abstract class AnalyticsEvent
    {
        public string Name { get; protected set; }
    }
}
