// Stand-in for Android.Content.PM.ResolveInfo (Android host): an activity that can handle an intent (its class
// when it is one of the app's, null for another app's).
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
