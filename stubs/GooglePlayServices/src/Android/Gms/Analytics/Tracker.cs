// Stand-in for Android.Gms.Analytics.Tracker (Google Play Services Analytics): sends hits for one tracking
// id; here it keeps them in order, each with the tracking id ("&tid") and the screen name set at the time
// ("&cd"), instead of sending them.
using System.Collections.Generic;

namespace Android.Gms.Analytics
{
	public class Tracker : Java.Lang.Object
	{
		readonly Dictionary<string, string> _fields = new Dictionary<string, string> ();

		internal Tracker (string trackingId)
		{
			_fields ["&tid"] = trackingId;
			Hits = new List<IDictionary<string, string>> ();
		}

		public List<IDictionary<string, string>> Hits { get; private set; }

		public bool AdvertisingIdCollection { get; private set; }

		public void EnableAdvertisingIdCollection (bool enabled)
		{
			AdvertisingIdCollection = enabled;
		}

		public void SetScreenName (string screenName)
		{
			lock (_fields)
				_fields ["&cd"] = screenName;
		}

		public void Send (IDictionary<string, string> hit)
		{
			lock (_fields) {
				var sent = new Dictionary<string, string> (_fields);
				foreach (var field in hit)
					sent [field.Key] = field.Value;
				lock (Hits)
					Hits.Add (sent);
			}
		}
	}
}
