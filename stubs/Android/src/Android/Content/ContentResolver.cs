// Stand-in for Android.Content.ContentResolver (Android host): the device's content providers; the secure
// settings (Settings.Secure) are kept here.
using System.Collections.Generic;

namespace Android.Content
{
	public class ContentResolver : Java.Lang.Object
	{
		internal readonly Dictionary<string, string> SecureSettings = new Dictionary<string, string> ();
	}
}
