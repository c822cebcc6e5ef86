/*
 * Sends screen views and events to Google Analytics through one tracker that is created lazily.
 * Failures are logged as warnings and never rethrown to the caller.
 */
using System;
using Android.Gms.Analytics.HitBuilders;
using Android.Gms.Analytics;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class GoogleAnalyticsClient : IAnalyticsClient
	{
		public GoogleAnalyticsClient ()
		{
		}
		public String UserId {
			set;
			get;
		}

		public string CurrentScreen {
			get;
			set;
		}

		Tracker _tracker;
		/// <summary>
		/// The tracker is built on the first call that finds a TrackingId set. Until then it
		/// returns null, and the send that follows throws into the caller's catch.
		/// </summary>
		Tracker GetTracker ()
		{
			if (_tracker == null && CVAppSettings.Analytics.TrackingId != null) {
				var tracker = GoogleAnalytics.GetInstance (AndroidContext.SharedContext).NewTracker (CVAppSettings.Analytics.TrackingId);
				tracker.EnableAdvertisingIdCollection (true);
				CVLog.Debug ("[ANALYTICS] Create tracker with id " + CVAppSettings.Analytics.TrackingId);
				_tracker = tracker;
			}
			return _tracker;
		}

		public void SendScreenViewed (string screenViewed = null)
		{
			// A null or whitespace screen name sends nothing.
			if (!String.IsNullOrWhiteSpace (screenViewed)) {
				try
				{
					GetTracker ().SetScreenName (screenViewed);
					GetTracker ().Send (new AppViewBuilder ().Build ());
					CVLog.Debug ("[ANALYTICS] {0}", screenViewed);
				}
				catch (Exception ex)
				{
					CVLog.Warning ("[ANALYTICS] Failure {0} {1}", ex.Message, CVAppSettings.Analytics.TrackingId);
				}

			}
		}

		public void SendEvent (AnalyticsEvent analyticsEvent)
		{
			try
			{
				var eventBuilder = new EventBuilder ().SetCategory (analyticsEvent.Category).SetAction (analyticsEvent.Action).SetLabel (analyticsEvent.Label);
				// The optional numeric value is attached only when present, converted with
				// Convert.ToInt64.
				if (analyticsEvent.Value.HasValue)
					eventBuilder.SetValue (Convert.ToInt64 (analyticsEvent.Value.Value));

				GetTracker ().Send (eventBuilder.Build ());
				CVLog.Debug ("[ANALYTICS] {0} {1}", analyticsEvent, CVAppSettings.Analytics.TrackingId);
			}
			catch (Exception ex)
			{
				CVLog.Warning ("[ANALYTICS] Failure {0} {1} {2}", analyticsEvent, ex.Message, CVAppSettings.Analytics.TrackingId);
			}

		}
	}
}
