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
		/// Tints the given drawable in place and returns the same instance; unmutated drawables
		/// share this tint with other users of the resource.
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
			dr.SetColorFilter (c, PorterDuff.Mode.SrcAtop);
			return dr;
		}
	}
}
