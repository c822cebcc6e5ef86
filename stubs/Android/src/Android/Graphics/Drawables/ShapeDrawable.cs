// Stand-in for Android.Graphics.Drawables.ShapeDrawable (Android host): a shape drawn with a paint; keeps its
// intrinsic size.
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
	public class ShapeDrawable : Drawable
	{
		int _width = -1, _height = -1;

		public ShapeDrawable (Shape shape)
		{
			Shape = shape;
			Paint = new Paint ();
		}

		public Shape Shape { get; private set; }
		public Paint Paint { get; private set; }

		public override int IntrinsicWidth {
			get { return _width; }
		}

		public override int IntrinsicHeight {
			get { return _height; }
		}

		public void SetIntrinsicWidth (int width)
		{
			_width = width;
		}

		public void SetIntrinsicHeight (int height)
		{
			_height = height;
		}

		public override int Opacity {
			get { return -3; }
		}

		/// <summary>
		/// A null shape throws here; Android fills the bounds as a rectangle.
		/// </summary>
		public override void Draw (Canvas canvas)
		{
			Shape.Draw (canvas, Bounds, Paint);
		}

		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
