/*
 * Drawable that draws a pin image over the whole canvas. For an order above zero, it also draws a
 * coloured disc in the pin's head with the order number in bold, centred in the disc. The
 * intrinsic size reported is the pin image's.
 */
using Android.Graphics.Drawables;
using Android.Graphics;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class StepPinDrawable : Drawable
	{
		Drawable _pinDrawable;
		int _order;
		Color _circleColor;
		Color _numberColor;
		Paint _paint;

		public StepPinDrawable (CVImage pinImage, int order, CVColor circleColor, CVColor numberColor)
		{
			_pinDrawable = pinImage.ToDrawable (true);
			_order = order;
			_circleColor = circleColor.ToAndroidColor ();
			_numberColor = numberColor.ToAndroidColor ();
			_paint = new Paint ();
			_paint.AntiAlias = true;
			_paint.SetStyle (Paint.Style.FillAndStroke);
			_paint.FakeBoldText = true;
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

			if (_order > 0) {
				var centerX = canvas.Width / 2;
				// Same disc geometry as CircuitPinDrawable: the centre is at 41.25% of the height
				// and the radius is 7/24 of the width.
				var centerY = (int)(canvas.Height * 0.4125f);
				var radius = canvas.Width * 7/24;
				_paint.Color = _circleColor;

				canvas.DrawCircle (centerX, centerY, radius, _paint);

				// The text size is two fifths of the canvas height, using integer division; for
				// example, a 64 px canvas gives 25.
				_paint.TextSize = canvas.Height * 2 / 5;
				
				var numberString = _order.ToString ();
				var textLeft = centerX - _paint.MeasureText (numberString) / 2;
				// Ascent is negative and descent positive, so subtracting their half-sum moves the
				// baseline down until the text's box is centred on centerY.
				var textBottom = centerY - (_paint.Descent () + _paint.Ascent ()) / 2;


				_paint.Color = _numberColor;
				canvas.DrawText (_order.ToString (), textLeft, textBottom, _paint);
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
