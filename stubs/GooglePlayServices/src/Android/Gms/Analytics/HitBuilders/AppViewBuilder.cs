// Stand-in for Android.Gms.Analytics.HitBuilders.AppViewBuilder (Google Play Services Analytics): builds a
// screen view hit. The project imports HitBuilders as a namespace.
using System.Collections.Generic;

namespace Android.Gms.Analytics.HitBuilders
{
	public class AppViewBuilder : Java.Lang.Object
	{
		public IDictionary<string, string> Build ()
		{
			return new Dictionary<string, string> { { "&t", "screenview" } };
		}
	}
}
