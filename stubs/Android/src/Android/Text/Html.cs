// Stand-in for Android.Text.Html (Android host): HTML made into text: tags dropped, line and paragraph breaks
// kept as new lines, entities decoded.
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
	public static class Html
	{
		public static ISpanned FromHtml (string source)
		{
			var text = Regex.Replace (source ?? "", @"\s+", " ");
			text = Regex.Replace (text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace (text, @"</(p|div|h[1-6]|li)>", "\n\n", RegexOptions.IgnoreCase);
			text = Regex.Replace (text, @"<[^>]*>", "");
			return new SpannableString (WebUtility.HtmlDecode (text).Trim ());
		}
	}
}
