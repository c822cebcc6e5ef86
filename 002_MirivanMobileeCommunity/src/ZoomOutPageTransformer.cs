using System;
using Android.Support.V4.View;
using Android.Views;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ZoomOutPageTransformer : Java.Lang.Object, ViewPager.IPageTransformer
	{
		private const float MIN_SCALE = 0.85f;
		private const float MIN_ALPHA = 0.5f;

		/// <summary>
		/// position is the page's offset from the center in page widths: 0 is centered, -1 is one
		/// page left, 1 is one page right.
		/// </summary>
		public void TransformPage(View view, float position)
		{
			int pageWidth = view.Width;
			int pageHeight = view.Height;

			// Alpha is changed only on Lollipop or higher. Scale is applied on every version.
			if (position < -1)
			{ // [-Infinity,-1)
				// This page is way off-screen to the left.
				if (Device.RunLollipopOrHigher())
					view.Alpha = 0;
			}
			else if (position <= 1)
			{ // [-1,1]
			  // Modify the default slide transition to shrink the page as well
				float scaleFactor = Math.Max(MIN_SCALE, 1 - Math.Abs(position));
				float vertMargin = pageHeight * (1 - scaleFactor) / 2;
				float horzMargin = pageWidth * (1 - scaleFactor) / 2;

				// Scale never drops below 0.85. Alpha maps scale 0.85 to 1 onto alpha 0.5 to 1, so
				// position 0.1 gives scale 0.9 and alpha of about 0.67.
				view.ScaleX = scaleFactor;
				view.ScaleY = scaleFactor;

				// Fade the page relative to its size.
				if (Device.RunLollipopOrHigher())
					view.Alpha = MIN_ALPHA + (scaleFactor - MIN_SCALE) / (1 - MIN_SCALE) * (1 - MIN_ALPHA);
			}
			else
			{
				// This page is way off-screen to the right.
				if (Device.RunLollipopOrHigher())
					view.Alpha = 0;
			}
		}
	}
}
