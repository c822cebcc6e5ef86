// Stand-in for Android.Gms.Analytics.HitBuilders.EventBuilder (Google Play Services Analytics): builds an
// event hit from its category, action, label and value.
using System.Collections.Generic;

namespace Android.Gms.Analytics.HitBuilders
{
	public class EventBuilder : Java.Lang.Object
	{
		readonly Dictionary<string, string> _hit = new Dictionary<string, string> { { "&t", "event" } };

		public EventBuilder SetCategory (string category)
		{
			_hit ["&ec"] = category;
			return this;
		}

		public EventBuilder SetAction (string action)
		{
			_hit ["&ea"] = action;
			return this;
		}

		public EventBuilder SetLabel (string label)
		{
			_hit ["&el"] = label;
			return this;
		}

		public EventBuilder SetValue (long value)
		{
			_hit ["&ev"] = value.ToString (System.Globalization.CultureInfo.InvariantCulture);
			return this;
		}

		public IDictionary<string, string> Build ()
		{
			return new Dictionary<string, string> (_hit);
		}
	}
}
