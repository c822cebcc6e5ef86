/*
 * Sets the camera's preview to the supported size whose width/height ratio is closest to the
 * requested height/width.
 */
using System;
using System.Linq;
using Android.Hardware;

namespace Mirivan.Mobile.eCommunity
{
	public static class Camera_Extensions
	{
		public static void UseBestPreviewSize(this Camera self, int width, int height)
		{
			var parameters = self.GetParameters ();
			var targetRatio = (double)height / (double)width;
			var sizes = parameters.SupportedPreviewSizes.ToList ();
			Camera.Size bestSize = null;
			// Because bestRatio starts at 0, the first size is taken unless its ratio is farther
			// from the target than 0 is.
			double bestRatio = 0;
			foreach (var size in sizes) {
				var ratio = (double)size.Width / (double)size.Height;
				if (Math.Abs (ratio - targetRatio) < Math.Abs (bestRatio - targetRatio)) {
					bestRatio = ratio;
					bestSize = size;
				}
			}
			parameters.SetPreviewSize (bestSize.Width, bestSize.Height);
			self.SetParameters (parameters);
		}
	}
}
