// Stand-in for Android.Graphics.Drawables.Drawable (Android host): something a view can draw; keeps its bounds,
// alpha, colour filter and the resource it was loaded from.
namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		Rect _bounds = new Rect ();

		public Rect Bounds {
			get { return _bounds; }
			set { _bounds = value; }
		}

		// The drawable resource it was loaded from (0 if none).
		public int ResourceId { get; internal set; }

		public ColorFilter ColorFilter { get; private set; }

		public virtual int IntrinsicWidth {
			get { return -1; }
		}

		public virtual int IntrinsicHeight {
			get { return -1; }
		}

		public abstract int Opacity { get; }

		public void SetBounds (int left, int top, int right, int bottom)
		{
			_bounds = new Rect (left, top, right, bottom);
		}

		public abstract void Draw (Canvas canvas);

		public abstract void SetAlpha (int alpha);

		public abstract void SetColorFilter (ColorFilter colorFilter);

		public void SetColorFilter (Color color, PorterDuff.Mode mode)
		{
			ColorFilter = new PorterDuffColorFilter (color, mode);
			SetColorFilter (ColorFilter);
		}

		public virtual Drawable Mutate ()
		{
			return this;
		}
	}
}
