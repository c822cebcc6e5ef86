// Stand-in for Android.Graphics.Drawables.ColorDrawable (Android host): a plain colour fill.
namespace Android.Graphics.Drawables
{
	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		public override int Opacity {
			get { return Color.A == 255 ? -1 : Color.A == 0 ? -2 : -3; }
		}

		public override void Draw (Canvas canvas)
		{
			canvas.DrawRect (Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom, new Paint { Color = Color });
		}

		/// <summary>
		/// Replaces the colour's alpha; Android scales the base colour's alpha instead.
		/// </summary>
		public override void SetAlpha (int alpha)
		{
			Color = new Color (Color.R, Color.G, Color.B, alpha);
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
