// Stand-in for Android.Support.V4.App.Fragment (Android Support library v4): a part of a screen with
// its own lifecycle, driven by its activity (or parent fragment) through the FragmentManager it is in,
// and the view it shows in its container.
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		/// <summary>
		/// Only these four states exist here, so no OnAttach, OnActivityCreated, OnStart or OnStop
		/// is ever called, unlike the support library, whose lifecycle passes through those steps.
		/// </summary>
		internal const int Initializing = 0, Created = 1, ViewCreated = 2, Resumed = 3;

		internal int State;
		internal int ContainerId;
		FragmentManager _children;
		bool _hasOptionsMenu;
		bool _menuVisible = true;

		public Android.Views.View View { get; internal set; }

		public FragmentActivity Activity { get; internal set; }

		public Fragment ParentFragment { get; internal set; }

		public FragmentManager FragmentManager { get; internal set; }

		public Bundle Arguments { get; set; }

		public bool IsAdded {
			get { return FragmentManager != null && FragmentManager.Added.Contains (this); }
		}

		public bool HasOptionsMenu {
			get { return _hasOptionsMenu; }
			set {
				if (_hasOptionsMenu == value)
					return;
				_hasOptionsMenu = value;
				if (IsAdded)
					Activity.InvalidateOptionsMenu ();
			}
		}

		// Whether its options menu shows (a pager shows only its current page's).
		internal bool MenuVisible {
			get { return _menuVisible; }
			set {
				if (_menuVisible == value)
					return;
				_menuVisible = value;
				if (_hasOptionsMenu && IsAdded)
					Activity.InvalidateOptionsMenu ();
			}
		}

		/// <summary>
		/// With no activity attached this throws NullReferenceException, where the support library
		/// throws IllegalStateException for a fragment not attached.
		/// </summary>
		public Resources Resources {
			get { return Activity.Resources; }
		}

		public FragmentManager ChildFragmentManager {
			get { return _children ?? (_children = new FragmentManager (Activity, this, State)); }
		}

		internal FragmentManager Children {
			get { return _children; }
		}

		public void StartActivityForResult (Intent intent, int requestCode)
		{
			Activity.StartActivityFromFragment (this, intent, requestCode);
		}

		public virtual void OnCreate (Bundle savedInstanceState)
		{
		}

		public virtual Android.Views.View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnResume ()
		{
		}

		public virtual void OnPause ()
		{
		}

		public virtual void OnDestroyView ()
		{
		}

		public virtual void OnDestroy ()
		{
		}

		public virtual void OnSaveInstanceState (Bundle outState)
		{
		}

		public virtual void OnConfigurationChanged (Configuration newConfig)
		{
		}

		public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
		}

		public virtual bool OnOptionsItemSelected (IMenuItem item)
		{
			return false;
		}

		public virtual void OnActivityResult (int requestCode, int resultCode, Intent data)
		{
		}
	}
}
