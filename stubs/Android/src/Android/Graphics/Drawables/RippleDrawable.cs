// Stand-in for Android.Graphics.Drawables.RippleDrawable (Android host): content with a ripple when pressed.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
	public class RippleDrawable : Drawable
	{
		public RippleDrawable (ColorStateList color, Drawable content, Drawable mask)
		{
			Color = color;
			Content = content;
			Mask = mask;
		}

		public ColorStateList Color { get; private set; }
		public Drawable Content { get; private set; }
		public Drawable Mask { get; private set; }

		public override int Opacity {
			get { return -3; }
		}

		/// <summary>
		/// Draws only the content, with no ripple even when pressed, unlike Android.
		/// </summary>
		public override void Draw (Canvas canvas)
		{
			if (Content != null) {
				Content.SetBounds (Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom);
				Content.Draw (canvas);
			}
		}

		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
