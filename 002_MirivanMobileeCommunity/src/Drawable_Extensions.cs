/*
 * Drawable helpers. One builds a pressed-state background from colours, using a ripple on Lollipop
 * and later and a state list before that. The other renders a drawable into a new ARGB bitmap.
 */
using System;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class Drawable_Extensions
	{
		public static global::Android.Graphics.Drawables.Drawable SelectorDrawableFromColors (this Android.Graphics.Color color, Android.Graphics.Color selectedColor)
		{
			// The two-colour overload uses CVColor.BlackColor with ColorWithAlpha(40) as the
			// ripple colour.
			return Drawable_Extensions.SelectorDrawableFromColors (color, selectedColor, CVColor.BlackColor.ColorWithAlpha (40).ToAndroidColor());
		}

		public static global::Android.Graphics.Drawables.Drawable SelectorDrawableFromColors (this Android.Graphics.Color color, Android.Graphics.Color selectedColor, Android.Graphics.Color rippleColor)
		{
			if (Device.RunLollipopOrHigher ()) {
				int[][] states = { 
					new [] { Android.Resource.Attribute.StatePressed }, // pressed
					Android.Util.StateSet.WildCard.ToArray ()    // default
				};

				// The ripple shows rippleColor when pressed and transparent otherwise, over a
				// ColorDrawable of the normal colour; selectedColor is not used on this path.
				var colors = new int[] { (int)rippleColor, (int)Android.Graphics.Color.Transparent };
				return new RippleDrawable (
					new ColorStateList (states, colors), new ColorDrawable (color), null);
			}else{
				var res = new StateListDrawable ();
				// The pressed state is added before the wildcard because a StateListDrawable uses
				// the first entry that matches, and the wildcard matches every state.
				res.AddState (new [] { (int)Android.Resource.Attribute.StatePressed }, new ColorDrawable (selectedColor));
				res.AddState (Android.Util.StateSet.WildCard.ToArray (), new ColorDrawable (color));

				return res;
			}
		}

		public static Bitmap ToBitmap(this Drawable self, int width, int height)
		{
			var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			var canvas = new Canvas(bitmap);
			// Draw uses the drawable's current bounds, which this method does not set.
			self.Draw (canvas);
			return bitmap;
		}
	}
}
