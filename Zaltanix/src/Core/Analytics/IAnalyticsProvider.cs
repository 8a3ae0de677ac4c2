/*
 * Receiver of analytics events; AnalyticsRecorder keeps and logs each one.
 */
namespace Zaltanix.Core.Analytics
{
    public interface IAnalyticsProvider
    {
        void SendEvent(AnalyticsEvent analyticsEvent);
    }
}
