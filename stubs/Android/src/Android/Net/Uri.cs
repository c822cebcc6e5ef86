// Stand-in for Android.Net.Uri (Android host): a URI as the intents carry it.
namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string _uri;

		Uri (string uri)
		{
			_uri = uri;
		}

		public static Uri Parse (string uriString)
		{
			return new Uri (uriString);
		}

		public override string ToString ()
		{
			return _uri;
		}
	}
}
