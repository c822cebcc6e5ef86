// Stand-in for Android.Views.Display (Android host): the device's screen, its size from the display metrics.
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
	public class Display : Java.Lang.Object
	{
		readonly DisplayMetrics _metrics;

		internal Display (DisplayMetrics metrics)
		{
			_metrics = metrics;
		}

		public int Width {
			get { return _metrics.WidthPixels; }
		}

		public int Height {
			get { return _metrics.HeightPixels; }
		}

		public void GetSize (Point outSize)
		{
			outSize.X = Width;
			outSize.Y = Height;
		}
	}
}
