/*
 * Flips an ImageView horizontally and swaps its drawable at the midpoint, when the view is
 * edge-on.
 */
using System;

using Android.Views.Animations;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Mirivan.Mobile.eCommunity
{
	public class FlipDrawableAnimation : Animation
	{
		ImageView _imageview;
		Drawable _newDrawable;
		bool _newDrawableSet;

		public FlipDrawableAnimation(ImageView imageview, Drawable newDrawable)
		{
			_imageview = imageview;
			_newDrawable = newDrawable;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			base.ApplyTransformation(interpolatedTime, t);

			if (interpolatedTime > 0.5 && !_newDrawableSet)
			{
				_imageview.SetImageDrawable(_newDrawable);
				_newDrawableSet = true;
			}
			// The scale runs from 1 down to 0 and back to 1. For example, t=0.25 gives 0.5, t=0.5
			// gives 0 and t=1 gives 1.
			var scale = Math.Abs(interpolatedTime - 0.5f) * 2;
			_imageview.ScaleX = scale;
			_imageview.Invalidate();

		}
	}
}
