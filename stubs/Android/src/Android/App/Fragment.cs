// Stand-in for Android.App.Fragment (Android host, the platform fragments): a part of a screen with its own
// lifecycle, moved along its activity's by the activity's FragmentManager (create, view made by OnCreateView
// and added to the container view; then back down: view removed, destroy).
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Fragment : Java.Lang.Object
	{
		internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

		public Fragment ()
		{
		}

		internal int State;
		internal int ContainerId;

		public Activity Activity { get; internal set; }
		public Bundle Arguments { get; set; }
		public View View { get; internal set; }

		public void StartActivity (Intent intent)
		{
			Activity.StartActivity (intent);
		}

		public virtual void OnCreate (Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnDestroy ()
		{
		}
	}
}
