// Stand-in for Android.Support.V4.App.FragmentActivity (Android Support library v4): an activity whose
// SupportFragmentManager moves its fragments along the activity's lifecycle (created in OnCreate, views
// made in OnStart, resumed after OnResume, paused, destroyed), adds their options menus and hands them
// menu items, configuration changes and the results of the activities they started.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Activity
	{
		readonly List<Fragment> _requesters = new List<Fragment> ();
		FragmentManager _fragments;

		public FragmentManager SupportFragmentManager {
			get { return _fragments ?? (_fragments = new FragmentManager (this, null, Fragment.Initializing)); }
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SupportFragmentManager.Dispatch (Fragment.Created);
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			SupportFragmentManager.Dispatch (Fragment.ViewCreated);
		}

		protected override void OnPostResume ()
		{
			base.OnPostResume ();
			SupportFragmentManager.Dispatch (Fragment.Resumed);
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			SupportFragmentManager.Dispatch (Fragment.ViewCreated);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			SupportFragmentManager.Dispatch (Fragment.Initializing);
		}

		protected override void OnSaveInstanceState (Bundle outState)
		{
			base.OnSaveInstanceState (outState);
			// Every fragment writes into the activity's own bundle and nothing comes back on
			// create; the support library gives each fragment its own bundle and restores it.
			SupportFragmentManager.DispatchSaveInstanceState (outState);
		}

		public override void OnConfigurationChanged (Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			SupportFragmentManager.DispatchConfigurationChanged (newConfig);
		}

		public override bool OnCreatePanelMenu (int featureId, IMenu menu)
		{
			var show = base.OnCreatePanelMenu (featureId, menu);
			return SupportFragmentManager.DispatchCreateOptionsMenu (menu, MenuInflater) | show;
		}

		public override bool OnMenuItemSelected (int featureId, IMenuItem item)
		{
			return base.OnMenuItemSelected (featureId, item) || SupportFragmentManager.DispatchOptionsItemSelected (item);
		}

		internal void StartActivityFromFragment (Fragment fragment, Intent intent, int requestCode)
		{
			var index = _requesters.IndexOf (fragment);
			if (index < 0) {
				_requesters.Add (fragment);
				index = _requesters.Count - 1;
			}
			// Request codes wider than 16 bits are masked without a word; the support library
			// throws IllegalArgumentException for them.
			StartActivityForResult (intent, ((index + 1) << 16) | (requestCode & 0xffff));
		}

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			var index = (requestCode >> 16) - 1;
			if (index < 0 || index >= _requesters.Count) {
				base.OnActivityResult (requestCode, resultCode, data);
				return;
			}
			_requesters [index].OnActivityResult (requestCode & 0xffff, (int)resultCode, data);
		}
	}
}
