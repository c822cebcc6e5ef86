// Stand-in for Android.Support.V7.App.ActionBarDrawerToggle (Android Support library v7): ties a
// DrawerLayout to the activity's action bar: while the drawer indicator is off, the action bar shows
// the up indicator given to the toggle, else the toggle's own drawer arrow.
using Android.App;
using Android.Content.Res;
using Android.Support.V4.Widget;
using Android.Support.V7.Graphics.Drawable;
using ADrawable = Android.Graphics.Drawables.Drawable;

namespace Android.Support.V7.App
{
	public class ActionBarDrawerToggle : Java.Lang.Object
	{
		readonly Activity _activity;
		readonly DrawerLayout _drawerLayout;
		readonly DrawerArrowDrawable _slider;
		ADrawable _homeAsUpIndicator;
		bool _drawerIndicatorEnabled = true;

		public ActionBarDrawerToggle (Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
			_activity = activity;
			_drawerLayout = drawerLayout;
			_slider = new DrawerArrowDrawable (activity);
		}

		public bool DrawerIndicatorEnabled {
			get { return _drawerIndicatorEnabled; }
			set {
				_drawerIndicatorEnabled = value;
				SetActionBarUpIndicator (value ? _slider : _homeAsUpIndicator);
			}
		}

		public void SetHomeAsUpIndicator (ADrawable indicator)
		{
			_homeAsUpIndicator = indicator;
			if (!_drawerIndicatorEnabled)
				SetActionBarUpIndicator (indicator);
		}

		public void SyncState ()
		{
			_slider.Progress = _drawerLayout.IsDrawerOpen (0x00800003) ? 1f : 0f;
			if (_drawerIndicatorEnabled)
				SetActionBarUpIndicator (_slider);
		}

		public void OnConfigurationChanged (Configuration newConfig)
		{
			SyncState ();
		}

		void SetActionBarUpIndicator (ADrawable indicator)
		{
			var compat = _activity as AppCompatActivity;
			if (compat != null)
				compat.SupportActionBar.SetHomeAsUpIndicator (indicator);
		}
	}
}
