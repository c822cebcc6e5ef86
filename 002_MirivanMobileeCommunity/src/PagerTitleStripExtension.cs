/*
 * Gives every direct TextView child of a PagerTitleStrip the supplied typeface.
 */
using System;
using System.Linq;

using Android.Graphics;
using Android.Support.V4.View;
using Android.Widget;
using Android.Views;


namespace Mirivan.Mobile.eCommunity
{
	public static class PagerTitleStripExtension
	{
		public static void SetTypeface(this PagerTitleStrip self, Typeface typeface)
		{
			// Only direct children are visited; TextViews nested deeper are not changed.
			foreach (var textView in Enumerable.Range(0,self.ChildCount).Select(index => self.GetChildAt(index)).Where(view => view is TextView).Select(view => (TextView)view)) {
				textView.Typeface = typeface;
			}
		}
	}
}
