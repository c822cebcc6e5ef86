/*
 * Declares an analytics client that holds a user id and the current screen and sends screen views
 * and events, plus a view-model analytics title.
 */
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public interface IAnalyticsClient
    {
        string UserId { get; set; }
        string CurrentScreen { get; set; }
        /// <summary>
        /// screenViewed defaults to null, so callers may omit it.
        /// </summary>
        void SendScreenViewed(string screenViewed = null);
        void SendEvent(AnalyticsEvent analyticsEvent);
    }

    public interface IAnalyticsViewModel
    {
        string AnalyticsTitle { get; set; }
    }
}
