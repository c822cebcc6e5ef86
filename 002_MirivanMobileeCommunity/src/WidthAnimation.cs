/*
 * Animates a view's layout width from its width when initialized to a target width, resizing the
 * layout on every frame.
 */
using System;

using Android.Widget;
using Android.Views;
using Android.Views.Animations;

namespace Mirivan.Mobile.eCommunity
{

	public class WidthAnimation : Animation
	{

		private View _view;
		private int _width;
		private int _toWidth;

		public WidthAnimation (View view, int toWidth)
		{
			_view = view;
			_toWidth = toWidth;
		}

		public override void Initialize (int width, int height, int parentWidth, int parentHeight)
		{
			base.Initialize (width, height, parentWidth, parentHeight);
			_width = width;
		}

		protected override void ApplyTransformation (Single interpolatedTime, Android.Views.Animations.Transformation t)
		{
			base.ApplyTransformation (interpolatedTime, t);
			// Example: width 200 to 50 gives val = 150 * t; at t = 0.4 val is 60, so the width
			// becomes 140.
			int val = (int)((_width - _toWidth) * interpolatedTime);
			_view.LayoutParameters.Width = _width - val;
			_view.RequestLayout ();
		}

		public override Boolean WillChangeBounds ()
		{
			return true;
		}

	}

}
