/*
 * Converts an AttributedString into an Android spannable with the same text. Only bold attributes
 * are turned into StyleSpans, each covering Location to Max; other attribute settings are ignored.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class AttributedString_Extensions
	{
		public static ISpannable ToSpannableString(this AttributedString self)
		{
			var spannable = new SpannableString (self.ToString ());
			self.GetAttributes ().ForEach (attribute => {
				var s = attribute.Item1;
				var r = attribute.Item2;
				if (s.Bold)
				{
					spannable.SetSpan (new StyleSpan(TypefaceStyle.Bold), r.Location, r.Max, SpanTypes.ExclusiveExclusive);
				}
			});
			return spannable;
		}
	}
}
