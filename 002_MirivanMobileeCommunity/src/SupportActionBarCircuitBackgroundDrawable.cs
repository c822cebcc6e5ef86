/*
 * Action-bar background built from a circuit design view model. It fills the whole canvas with the
 * background colour and draws the optional background image across the top 48 dip. It then draws
 * the optional locomotion image starting 60 dip from the left, over the lower three quarters of
 * that band, keeping the image's aspect ratio.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Util;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class SupportActionBarCircuitBackgroundDrawable : Drawable
	{
		Drawable _backgroundDrawable;
		Drawable _locomotionDrawable;
		Android.Graphics.Color _color;

		public SupportActionBarCircuitBackgroundDrawable(CircuitDesignViewModel vm)
		{
			_color = vm.NavBarBackgroundColor.ToAndroidColor ();
			// Both images come from ToDrawable without mutation and can be null, for example for a
			// remote origin, so Draw checks them.
			_backgroundDrawable = vm.NavBarBackgroundImage.ToDrawable ();
			_locomotionDrawable = vm.NavBarLocomotionImage.ToDrawable ();
		}

		public override void Draw (Canvas canvas)
		{
			var typedValue = new TypedValue ();
			// The band height is fixed at 48 dip rather than taken from the canvas; for example,
			// 96 px on a 2x screen.
			var height = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip,  48, AndroidContext.SharedContext.Resources.DisplayMetrics);
			canvas.DrawColor (_color);
			if (_backgroundDrawable != null) {
				_backgroundDrawable.SetBounds (0, 0, canvas.Width, height);
				_backgroundDrawable.Draw (canvas);
			}

			if (_locomotionDrawable != null) {
				var ratio = (double)_locomotionDrawable.IntrinsicWidth / (double)_locomotionDrawable.IntrinsicHeight;
				var padding = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip,  60, AndroidContext.SharedContext.Resources.DisplayMetrics);
				// locHeight is used as the top edge, a quarter of the way down the band.
				var locHeight = height / 4;
				var locBottom = height;
				// The right edge keeps the image's aspect ratio over its drawn height; for
				// example, with a 96 px band, a top of 24 and padding of 120 px, a 2:1 image spans
				// 120 to 264.
				var locRight = (int)(padding + (locBottom - locHeight) * ratio);
				_locomotionDrawable.SetBounds (padding, locHeight, locRight, locBottom);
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
