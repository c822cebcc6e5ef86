// Stand-in for Android.Util.DisplayMetrics (Android host): the size and density of the device's screen.
namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Xdpi { get; set; }
		public float Ydpi { get; set; }
		public float Density { get; set; }

		public int DensityDpi {
			get { return (int)(Density * 160); }
		}
	}
}
