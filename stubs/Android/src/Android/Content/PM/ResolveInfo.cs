// Stand-in for Android.Content.PM.ResolveInfo (Android host): an activity that can handle an intent.
namespace Android.Content.PM
{
	public class ResolveInfo : Java.Lang.Object
	{
		internal ResolveInfo (IntentFilter filter)
		{
			Filter = filter;
		}

		public IntentFilter Filter { get; private set; }
	}
}
