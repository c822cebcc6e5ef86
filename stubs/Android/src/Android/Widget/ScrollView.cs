// Stand-in for Android.Widget.ScrollView (Android host): one child scrolled vertically; keeps its offset.
using System;
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public class ScrollView : FrameLayout
	{
		public ScrollView (Context context) : base (context)
		{
		}

		public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public int ScrollX { get; private set; }
		public int ScrollY { get; private set; }

		public void ScrollTo (int x, int y)
		{
			// Clamped at zero only; Android also caps at the child's scroll range.
			ScrollX = Math.Max (0, x);
			ScrollY = Math.Max (0, y);
		}

		public void ScrollBy (int x, int y)
		{
			ScrollTo (ScrollX + x, ScrollY + y);
		}
	}
}
