// Stand-in for Android.Content.Res.Configuration (Android host): the device configuration: orientation and
// screen width in dp, derived from the display metrics.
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
		}

		public Orientation Orientation { get; set; }
		public int ScreenWidthDp { get; set; }
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2
	}
}
