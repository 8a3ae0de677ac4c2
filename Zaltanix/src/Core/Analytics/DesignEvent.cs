using System.Collections.Generic;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// A named design event with optional metadata, category path and value.
    /// </summary>
    public class DesignEvent : AnalyticsEvent
    {
        public IDictionary<string, string> Metadata { get; private set; }
        public string[] Categories { get; private set; }
        public float? Value { get; private set; }

        public DesignEvent(string name, IDictionary<string, string> metadata = null, string[] categories = null, float? value = null)
        {
            Name = name;
            Metadata = metadata;
            Categories = categories;
            Value = value;
        }
    }
}
