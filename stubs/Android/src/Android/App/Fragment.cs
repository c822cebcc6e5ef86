// Stand-in for Android.App.Fragment (Android host, the platform fragments): a part of a screen with its own
// lifecycle, moved along its activity's by the activity's FragmentManager (attach and create, view made by
// OnCreateView and added to the container view, activity created, start, resume; then back down).
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public class Fragment : Java.Lang.Object
	{
		internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

		public Fragment ()
		{
		}

		protected Fragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal int State;
		internal int ContainerId;

		public Activity Activity { get; internal set; }
		public Bundle Arguments { get; set; }
		public View View { get; internal set; }
		public string Tag { get; internal set; }

		public bool IsAdded {
			get { return Activity != null; }
		}

		public bool IsResumed {
			get { return State == Resumed; }
		}

		public Resources Resources {
			get { return Activity.Resources; }
		}

		public void StartActivity (Intent intent)
		{
			Activity.StartActivity (intent);
		}

		public virtual void OnAttach (Activity activity)
		{
		}

		public virtual void OnCreate (Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnActivityCreated (Bundle savedInstanceState)
		{
		}

		public virtual void OnStart ()
		{
		}

		public virtual void OnResume ()
		{
		}

		public virtual void OnPause ()
		{
		}

		public virtual void OnStop ()
		{
		}

		public virtual void OnDestroyView ()
		{
		}

		public virtual void OnDestroy ()
		{
		}

		public virtual void OnDetach ()
		{
		}
	}
}
