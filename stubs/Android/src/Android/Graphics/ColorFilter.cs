// Stand-in for Android.Graphics.ColorFilter and PorterDuffColorFilter (Android host): a tint applied when drawing.
namespace Android.Graphics
{
	public class ColorFilter : Java.Lang.Object
	{
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter (Color color, PorterDuff.Mode mode)
		{
			Color = color;
			Mode = mode;
		}

		public Color Color { get; private set; }
		public PorterDuff.Mode Mode { get; private set; }
	}
}
