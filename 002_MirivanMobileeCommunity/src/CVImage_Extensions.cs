/*
 * Builds an Android Drawable from a CVImage according to its origin. A bundle image is looked up
 * by name among the app's drawable resources, mutated if asked or if it has a tint, and then
 * tinted. A file image is decoded from its cache path with density scaling. A remote image gives
 * null.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Webkit;
using Android.Content;
using Android.Content.Res;
using Android.Widget;
using Android.Util;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{

	public static class CVImage_Extensions
	{
		public static Drawable ToDrawable(this CVImage self, bool mutate = false)
		{
			Drawable d = null;
			switch (self.Origin) {
				case CVImageOrigin.Bundle:
					try{
						var c = AndroidContext.SharedContext;
						var resourceId = c.Resources.GetIdentifier(self.BundleIdentifier, "drawable", c.PackageName);

						d = c.Resources.GetDrawable (resourceId);
						// The tint goes on after mutating, so it stays off the shared resource
						// state.
						if (mutate || self.TintColor != null)
							d = d.Mutate ();
						if(self.TintColor != null)
							d.SetColorFilter (self.TintColor.ToAndroidColor(), PorterDuff.Mode.SrcAtop);
						
						return d;
					}catch(Exception){						
						// Any failure in the lookup, such as an unknown resource name, is logged
						// and returns null instead of throwing.
						CVLog.Critical ("Image does not exist : " + self.BundleIdentifier);
						return null;
					}					
	
				case CVImageOrigin.File:
					var dpi = AndroidContext.SharedContext.Resources.DisplayMetrics.DensityDpi;
					// The file is treated as 640 dpi and scaled to the screen density; for
					// example, on a 320 dpi screen a file 200 px wide decodes to 100 px.
					var opts = new BitmapFactory.Options(){
						InDensity = 640, 
						InTargetDensity = (int)dpi
					};
					d = new BitmapDrawable (BitmapFactory.DecodeFile (self.CachePath, opts));
					break;

				case CVImageOrigin.Remote:
					break;
			}

			return d;
		}
	}
}
