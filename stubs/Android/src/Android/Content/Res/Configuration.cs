// Stand-in for Android.Content.Res.Configuration (Android host): the device configuration: orientation and
// screen width in dp, derived from the display metrics; the device changes them with UpdateFrom.
using Android.Util;

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
		public Configuration ()
		{
		}

		internal Configuration (DisplayMetrics metrics)
		{
			Orientation = metrics.WidthPixels > metrics.HeightPixels ? Orientation.Landscape : Orientation.Portrait;
			ScreenWidthDp = (int)(metrics.WidthPixels / metrics.Density);
			ScreenHeightDp = (int)(metrics.HeightPixels / metrics.Density);
		}

		public Orientation Orientation { get; set; }
		public int ScreenWidthDp { get; set; }
		public int ScreenHeightDp { get; set; }

		public void UpdateFrom (Configuration delta)
		{
			Orientation = delta.Orientation;
			ScreenWidthDp = delta.ScreenWidthDp;
			ScreenHeightDp = delta.ScreenHeightDp;
		}
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2
	}
}
