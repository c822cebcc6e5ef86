// Stand-in for Android.Views.Window (Android host): an activity's window: the decor view (a FrameLayout) holding
// the content view (id Android.Resource.Id.Content), the requested features, the status bar colour.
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
