using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class ActionBarIcon
	{
		/// <summary>
		/// Loads the drawable from the shared context and tints it the same way as the overload
		/// below.
		/// </summary>
		public static Drawable Create (int resId, CVColor color = null)
		{
			return Create (AndroidContext.SharedContext.Resources.GetDrawable (resId), color);
		}

		/// <summary>
		/// Tints a mutated copy of the given drawable, so other users of the resource keep their
		/// colour, and returns it.
		/// </summary>
		public static Drawable Create (Drawable dr, CVColor color = null)
		{
			if (color == null) {
				var designVM = DI.GetService<IDesignViewModel>();
				color = designVM.NavigationBarTextColor;
			}
			// Falls back to the resource colour when the design model has no navigation bar text
			// colour.
			var c = (color == null) ? AResource.Color.ActionBarIconsColor.ToAndroidColor () : color.ToAndroidColor ();
			dr = dr.Mutate ();
			dr.SetColorFilter (c, PorterDuff.Mode.SrcAtop);
			return dr;
		}
	}
}
