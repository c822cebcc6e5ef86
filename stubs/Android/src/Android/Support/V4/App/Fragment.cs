// Stand-in for Android.Support.V4.App.Fragment (Android Support library v4): a part of a screen with
// its own lifecycle, driven by its activity, and the view it shows.
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		public View View { get; internal set; }

		public virtual void OnCreate (Bundle savedInstanceState)
		{
		}

		public virtual void OnResume ()
		{
		}

		public virtual void OnPause ()
		{
		}

		public virtual void OnDestroy ()
		{
		}

		public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
		}
	}
}
