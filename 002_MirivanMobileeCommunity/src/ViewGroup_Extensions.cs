/*
 * Walks a view tree depth first and recolours leaf widgets: one method sets the text colour of
 * text views, the other tints image views.
 */
using System;
using System.Linq;
using AViews = Android.Views;
using Android.Graphics;

namespace Mirivan.Mobile.eCommunity
{
	public static class ViewGroup_Extensions
	{	
		public static void SetTextsColors(this AViews.ViewGroup self, Color color){
			// Text views get the colour directly, and any other view group is searched
			// recursively, so nested layouts are covered at every depth.
			foreach (var childView in Enumerable.Range(0, self.ChildCount).Select(index => self.GetChildAt(index))) {
				if (childView is Android.Widget.TextView) {
					(childView as Android.Widget.TextView).SetTextColor (color);
				} else if (childView is AViews.ViewGroup) {
					SetTextsColors(childView as AViews.ViewGroup, color);
				}
			}
		}

		public static void SetImagesTints(this AViews.ViewGroup self, Color color){
			// Image views get a SrcAtop colour filter, which keeps each image's shape and alpha
			// but paints it in the one colour; view groups are walked recursively.
			foreach (var childView in Enumerable.Range(0, self.ChildCount).Select(index => self.GetChildAt(index))) {
				if (childView is Android.Widget.ImageView) {
					(childView as Android.Widget.ImageView).SetColorFilter(color, PorterDuff.Mode.SrcAtop);
				} else if (childView is AViews.ViewGroup) {
					SetImagesTints(childView as AViews.ViewGroup, color);
				}
			}
		}
	}
}
