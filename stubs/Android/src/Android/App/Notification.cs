// Stand-in for Android.App.Notification (Android host): a message in the notification tray: icon, flags, the
// intent sent when it is tapped, and its texts in Extras ("android.title", "android.text", "android.bigText").
using Android.OS;

namespace Android.App
{
	public class Notification : Java.Lang.Object, IParcelable
	{
		public const string ExtraTitle = "android.title";
		public const string ExtraText = "android.text";
		public const string ExtraBigText = "android.bigText";

		public Notification ()
		{
			Extras = new Bundle ();
		}

		public int Icon { get; set; }
		public NotificationFlags Flags { get; set; }
		public PendingIntent ContentIntent { get; set; }
		public Bundle Extras { get; set; }
	}

	[System.Flags]
	public enum NotificationFlags
	{
		AutoCancel = 16
	}
}
