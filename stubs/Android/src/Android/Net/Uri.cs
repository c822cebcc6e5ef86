// Stand-in for Android.Net.Uri (Android host): a URI as the intents carry it.
namespace Android.Net
{
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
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

		public static Uri FromFile (Java.IO.File file)
		{
			return new Uri (new System.Uri (file.AbsolutePath).AbsoluteUri);
		}

		public string Scheme {
			get {
				var colon = _uri.IndexOf (':');
				return colon <= 0 ? null : _uri.Substring (0, colon);
			}
		}

		public override string ToString ()
		{
			return _uri;
		}
	}
}
