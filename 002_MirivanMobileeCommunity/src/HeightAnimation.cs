/*
 * Animates a view's layout height from its height when initialized to a target height. When the
 * view grows and a ScrollView is given, it scrolls that view by each step's growth.
 */
using System;

using Android.Widget;
using Android.Views;
using Android.Views.Animations;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{

	public class HeightAnimation : Animation {
		
		private View _view;
		private int _height;
		private int _toHeight;
		private int _lastVal;

		private ScrollView _scrollview;

		public HeightAnimation(View view, int toHeight, ScrollView scrollview = null) {
			_view = view;
			_toHeight = toHeight;
			_scrollview = scrollview;
		}

		public override void Initialize (int width, int height, int parentWidth, int parentHeight)
		{
			base.Initialize (width, height, parentWidth, parentHeight);
			_height = height;
			_lastVal = 0;
		}

		protected override void ApplyTransformation (Single interpolatedTime, Android.Views.Animations.Transformation t)
		{
			base.ApplyTransformation (interpolatedTime, t);
			// Example: height 100 to 300 gives val = -200 * t; at t = 0.5 val is -100, height 200,
			// and the scroll moves by _lastVal - val.
			int val = (int)((_height - _toHeight) * interpolatedTime);

			_view.LayoutParameters.Height = _height - val;
			_view.RequestLayout ();

			if (_scrollview != null && val < 0) {
				_scrollview.ScrollBy(0, _lastVal - val);
				_scrollview.RequestLayout ();
			}
			_lastVal = val;
			// The ScrollView reference is dropped at the final frame, so a repeat run does not
			// scroll.
			if (interpolatedTime == 1) {
				_scrollview = null;
			}
		}

		public override Boolean WillChangeBounds ()
		{
			return true;
		}

	}

}
