// Stand-in for Android.Widget.MediaController (Android host): play/pause controls over an anchor view; keeps the
// anchor and whether it shows.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public class MediaController : FrameLayout
	{
		public MediaController (Context context) : base (context)
		{
		}

		public View AnchorView { get; private set; }
		public bool IsShowing { get; private set; }

		public void SetAnchorView (View view)
		{
			AnchorView = view;
		}

		public void Show ()
		{
			IsShowing = true;
		}

		// Shows the controls; the device has no clock for the timeout, so they stay.
		public void Show (int timeout)
		{
			Show ();
		}
	}
}
