// Stand-in for Android.Content.PM.ResolveInfo (Android host): an activity of the app that can handle an intent.
namespace Android.Content.PM
{
	public class ResolveInfo : Java.Lang.Object
	{
		internal ResolveInfo (IntentFilter filter, System.Type activityType)
		{
			Filter = filter;
			ActivityType = activityType;
		}

		public IntentFilter Filter { get; private set; }
		public System.Type ActivityType { get; private set; }
	}
}
