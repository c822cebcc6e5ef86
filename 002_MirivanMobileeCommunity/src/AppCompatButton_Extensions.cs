/*
 * Gives a button one solid background tint by building a ColorStateList whose only entry is the
 * wildcard state, so every state matches that colour.
 */
using System.Linq;
using Android.Graphics;
using Android.Content.Res;
using Android.Support.V7.Widget;
using Android.Util;

namespace Mirivan.Mobile.eCommunity
{
	public static class AppCompatButton_Extensions
	{
		public static void SetBackgroundTintColor(this AppCompatButton self, Android.Graphics.Color color)
		{
			int[][] states = {
				StateSet.WildCard.ToArray() // normal
			};

			int[] colors = { 
				(int)color
			};
			var stateList = new ColorStateList(states, colors);
			self.SupportBackgroundTintList = stateList;
		}
	}
}
