// Stand-in for Android.Graphics.Point (Android host): a point in pixels.
namespace Android.Graphics
{
	public class Point : Java.Lang.Object
	{
		public Point ()
		{
		}

		public Point (int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; set; }
		public int Y { get; set; }
	}
}
