using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Provider for builds without an analytics backend: keeps every event in order and logs its name.
    /// </summary>
    public class AnalyticsRecorder : IAnalyticsProvider
    {
        public readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

        public void SendEvent(AnalyticsEvent analyticsEvent)
        {
            Events.Add(analyticsEvent);
            Debug.Log("Analytics: " + analyticsEvent.Name);
        }
    }
}
