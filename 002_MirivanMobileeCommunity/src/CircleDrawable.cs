/*
 * Drawable that paints a filled, anti-aliased circle in one colour and optionally draws another
 * drawable on top, inset by a padding on all sides. Its size comes from the width and height given
 * to the constructor, not from its bounds.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Mirivan.Mobile.eCommunity
{
	public class CircleDrawable : Drawable
	{
		Paint _paint = null;
		Drawable _drawable = null;
		int _drawablePadding = 0;
		int _width = 0;
		int _height = 0;

		public CircleDrawable (Color color, int width, int height, Drawable drawable = null, int drawablePadding = 0)
		{
			_paint = new Paint ();
			_paint.AntiAlias = true;
			_paint.SetStyle (Paint.Style.FillAndStroke);
			_paint.Color = color;
			_drawable = drawable;
			_drawablePadding = drawablePadding;
			_width = width;
			_height = height;
		}

		public override void Draw (Canvas canvas)
		{
			var width = _width;
			var height = _height;
			// Centre and radius use integer halves, and the radius comes from the width only; for
			// example, 40x40 draws radius 20 at (20,20).
			canvas.DrawCircle (width / 2, height / 2, width / 2, _paint);
			if (_drawable != null) {
				_drawable.SetBounds (_drawablePadding, _drawablePadding, width - _drawablePadding, height - _drawablePadding);
				_drawable.Draw (canvas);
			}
		}

		public override int Opacity {
			get {
				return 255;
			}
		}

		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter cf)
		{
		}
	}
}
