// Stand-in for Android.Gms.Analytics.GoogleAnalytics (Google Play Services Analytics): one per app; makes
// the trackers and keeps them, so the hits they send can be read back.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
	public class GoogleAnalytics : Java.Lang.Object
	{
		static GoogleAnalytics _instance;

		GoogleAnalytics ()
		{
			Trackers = new List<Tracker> ();
		}

		public List<Tracker> Trackers { get; private set; }

		public static GoogleAnalytics GetInstance (Context context)
		{
			lock (typeof (GoogleAnalytics))
				return _instance ?? (_instance = new GoogleAnalytics ());
		}

		public Tracker NewTracker (string trackingId)
		{
			var tracker = new Tracker (trackingId);
			lock (Trackers)
				Trackers.Add (tracker);
			return tracker;
		}
	}
}
