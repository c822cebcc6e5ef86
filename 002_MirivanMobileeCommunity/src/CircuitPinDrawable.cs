/*
 * Drawable that stretches a pin image over the whole canvas. If there is a locomotion image, it
 * also draws a coloured disc in the pin's head with that image centred inside, scaled to two
 * thirds of the disc's diameter. Both images are mutated copies from CVImage.ToDrawable, and the
 * intrinsic size reported is the pin's.
 */
using Android.Graphics.Drawables;
using Android.Graphics;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitPinDrawable : Drawable
	{
		Drawable _pinDrawable;
		Drawable _locomotionDrawable;
		Color _circleColor;
		Paint _paint;

		public CircuitPinDrawable (CVImage pinImage, CVImage locomotionImage, CVColor circleColor)
		{
			_pinDrawable = pinImage.ToDrawable (true);
			_locomotionDrawable = locomotionImage.ToDrawable (true);
			_circleColor = circleColor.ToAndroidColor ();
			_paint = new Paint ();
			_paint.AntiAlias = true;
			_paint.SetStyle (Paint.Style.FillAndStroke);
		}

		public override int IntrinsicHeight {
			get {
				return _pinDrawable.IntrinsicHeight;
			}
		}

		public override int IntrinsicWidth {
			get {
				return _pinDrawable.IntrinsicWidth;
			}
		}

		public override void Draw (Android.Graphics.Canvas canvas)
		{

			_pinDrawable.SetBounds(0, 0, canvas.Width, canvas.Height);
			_pinDrawable.Draw (canvas);


			if (_locomotionDrawable != null) {
				// The disc is centred at 41.25% of the height and its radius is 7/24 of the width;
				// for example, a 48x64 canvas gives centre (24,26) and radius 14.
				var centerX = canvas.Width / 2;
				var centerY = (int)(canvas.Height * 0.4125f);
				var radius = canvas.Width * 7 / 24;
				_paint.Color = _circleColor;

				canvas.DrawCircle (centerX, centerY, radius, _paint);

				var h = _locomotionDrawable.IntrinsicHeight;
				var w = _locomotionDrawable.IntrinsicWidth;
				var ratio = (double)w / (double)h;
				// The width becomes two thirds of the disc's diameter and the height follows the
				// image's aspect ratio; with radius 14, w = 28*2/3 = 18, and a 2:1 image gets h =
				// 9.
				w = radius * 2 * 2 / 3;
				h = (int)((double)w / ratio);


				_locomotionDrawable.SetBounds (centerX - w / 2, centerY - h / 2, centerX + w / 2, centerY + h / 2);
				_locomotionDrawable.Draw (canvas);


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
