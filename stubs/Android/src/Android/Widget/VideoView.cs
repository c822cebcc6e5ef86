// Stand-in for Android.Widget.VideoView (Android host): plays a video; keeps its URI, controller and whether it
// plays. The device has no screen to play on.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public class VideoView : View
	{
		public VideoView (Context context) : base (context)
		{
		}

		public Android.Net.Uri VideoUri { get; private set; }
		public MediaController MediaController { get; private set; }
		public bool IsPlaying { get; private set; }

		public void SetVideoURI (Android.Net.Uri uri)
		{
			VideoUri = uri;
		}

		public void SetMediaController (MediaController controller)
		{
			MediaController = controller;
		}

		public void Start ()
		{
			IsPlaying = VideoUri != null;
		}
	}
}
