// Stand-in for Android.Graphics.Drawables.Shapes.Shape and OvalShape (Android host): a shape drawn in bounds.
namespace Android.Graphics.Drawables.Shapes
{
	public abstract class Shape : Java.Lang.Object
	{
		internal abstract void Draw (Canvas canvas, Rect bounds, Paint paint);
	}

	public class OvalShape : Shape
	{
		internal override void Draw (Canvas canvas, Rect bounds, Paint paint)
		{
			var radius = System.Math.Min (bounds.Width (), bounds.Height ()) / 2f;
			canvas.DrawCircle (bounds.Left + bounds.Width () / 2f, bounds.Top + bounds.Height () / 2f, radius, paint);
		}
	}
}
