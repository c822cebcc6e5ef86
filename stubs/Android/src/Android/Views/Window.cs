// Stand-in for Android.Views.Window (Android host): an activity's window: the decor view (a FrameLayout) holding
// the content view (id Android.Resource.Id.Content) and, above it, a menu item's expanded action view; the
// requested features, the status bar colour.
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Widget;

namespace Android.Views
{
	public class Window : Java.Lang.Object
	{
		readonly Activity _activity;
		readonly HashSet<WindowFeatures> _features = new HashSet<WindowFeatures> ();
		FrameLayout _decor, _content;

		internal Window (Activity activity)
		{
			_activity = activity;
		}

		void InstallDecor ()
		{
			if (_decor != null)
				return;
			_decor = new FrameLayout (_activity);
			_content = new FrameLayout (_activity) { Id = Android.Resource.Id.Content };
			_decor.AddView (_content, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public View DecorView {
			get {
				InstallDecor ();
				return _decor;
			}
		}

		// The view the content goes in.
		public ViewGroup ContentParent {
			get {
				InstallDecor ();
				return _content;
			}
		}

		View _actionView;

		// Shows a menu item's action view in the bar, expanded (SearchView: its text field); false if one already is.
		internal bool ExpandActionView (View view)
		{
			if (_actionView != null)
				return false;
			InstallDecor ();
			_actionView = view;
			_decor.AddView (view, 0);
			(view as ICollapsibleActionView)?.OnActionViewExpanded ();
			return true;
		}

		// Collapses the expanded action view (what Back does first); false if none is.
		internal bool CollapseActionView ()
		{
			if (_actionView == null)
				return false;
			var view = _actionView;
			_actionView = null;
			_decor.RemoveView (view);
			(view as ICollapsibleActionView)?.OnActionViewCollapsed ();
			return true;
		}

		public IWindowManager WindowManager {
			get { return (IWindowManager)_activity.GetSystemService (Android.Content.Context.WindowService); }
		}

		public Color StatusBarColor { get; set; }

		public void SetStatusBarColor (Color color)
		{
			StatusBarColor = color;
		}

		// Like Android, features are requested before the content is set.
		public bool RequestFeature (WindowFeatures featureId)
		{
			if (_content != null && _content.ChildCount > 0)
				throw new System.InvalidOperationException ("requestFeature() must be called before adding content");
			_features.Add (featureId);
			return true;
		}

		public bool HasFeature (WindowFeatures feature)
		{
			return _features.Contains (feature);
		}

		// The indeterminate progress of the title bar (SetProgressBarIndeterminateVisibility).
		public bool ProgressVisible { get; set; }
	}
}
