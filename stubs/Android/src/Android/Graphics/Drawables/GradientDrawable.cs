// Stand-in for Android.Graphics.Drawables.GradientDrawable (Android host): a gradient between colours.
namespace Android.Graphics.Drawables
{
	public class GradientDrawable : Drawable
	{
		public sealed class Orientation : Java.Lang.Object
		{
			public static readonly Orientation LeftRight = new Orientation ();

			Orientation ()
			{
			}
		}

		public GradientDrawable (Orientation orientation, int[] colors)
		{
			GradientOrientation = orientation;
			Colors = colors;
		}

		public Orientation GradientOrientation { get; private set; }
		public int[] Colors { get; private set; }

		public override int Opacity {
			get { return -3; }
		}

		// Each column takes the colour between the first and last at its place.
		public override void Draw (Canvas canvas)
		{
			// Blends only the first and last colours, left to right; Android spreads all the
			// colours along its orientation.
			if (Colors == null || Colors.Length == 0)
				return;
			Color first = new Color (Colors [0]), last = new Color (Colors [Colors.Length - 1]);
			var width = Bounds.Width ();
			for (var x = 0; x < width; x++) {
				float t = width <= 1 ? 0 : x / (float)(width - 1);
				System.Func<byte, byte, int> mix = (a, b) => (int)(a + (b - a) * t);
				var paint = new Paint { Color = new Color (mix (first.R, last.R), mix (first.G, last.G), mix (first.B, last.B), mix (first.A, last.A)) };
				canvas.DrawRect (Bounds.Left + x, Bounds.Top, Bounds.Left + x + 1, Bounds.Bottom, paint);
			}
		}

		/// <summary>
		/// Ignored here; Android applies the alpha when drawing.
		/// </summary>
		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
