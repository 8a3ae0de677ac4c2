namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// A resource gained or spent, with where it happened (context) and on what (item).
    /// </summary>
    public class ResourceEvent : AnalyticsEvent
    {
        public enum EType
        {
            GACHA
        }

        public EType Type { get; private set; }
        public string Context { get; private set; }
        public string ItemId { get; private set; }
        public int Amount { get; private set; }
        public string ResourceId { get; private set; }

        public ResourceEvent(EType type, string context, string itemId, int amount, string resourceId)
        {
            Type = type;
            Context = context;
            ItemId = itemId;
            Amount = amount;
            ResourceId = resourceId;
            Name = "RESOURCE:" + type + ":" + resourceId;
        }
    }
}
