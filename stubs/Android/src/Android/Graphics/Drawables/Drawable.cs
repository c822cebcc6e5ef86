// Stand-in for Android.Graphics.Drawables.Drawable (Android host): something a view can draw.
namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
	}
}
