// Stand-in for Android.App.PendingIntent (Android host): an intent the app hands to another party (a
// notification, the NFC dispatch) to send later on its behalf: Send starts its activity (as a new task) or
// broadcasts it.
using Android.Content;
using Android.OS;

namespace Android.App
{
	public sealed class PendingIntent : Java.Lang.Object, IParcelable
	{
		readonly Context _context;
		readonly bool _broadcast;

		PendingIntent (Context context, int requestCode, Intent intent, PendingIntentFlags flags, bool broadcast)
		{
			_context = context;
			RequestCode = requestCode;
			Intent = intent;
			Flags = flags;
			_broadcast = broadcast;
		}

		public int RequestCode { get; private set; }
		public Intent Intent { get; private set; }
		public PendingIntentFlags Flags { get; private set; }

		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent (context, requestCode, intent, flags, false);
		}

		public static PendingIntent GetBroadcast (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent (context, requestCode, intent, flags, true);
		}

		public void Send ()
		{
			if (_broadcast) {
				_context.Host.SendBroadcast (Intent);
			} else {
				Intent.AddFlags (ActivityFlags.NewTask);
				_context.Host.StartActivity (_context, Intent);
			}
		}
	}

	[System.Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 134217728
	}
}
