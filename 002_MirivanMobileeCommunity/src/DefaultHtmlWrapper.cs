/*
 * Turns an HTML fragment into a full UTF-8 page with a viewport setting and an @font-face whose
 * source sits under the Android asset path, for mobile web views.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
    public class DefaultHtmlWrapper : IHtmlWrapper
    {
        /// <summary>
        /// Doubled braces are literal braces for string.Format; {0} receives the body HTML and {1}
        /// the stored font value.
        /// </summary>
        const string MobileHtmlWrapperFormat = @"
<!DOCTYPE html>
<html>
	<head>
		<meta http-equiv=""Content-Type"" content=""text/html;charset=utf-8"">
		<meta name=""viewport"" content=""initial-scale=1.0"">
	</head>
	<style>
	@font-face {{
	   font-family: ""custom_font_face"";
	   src: url(""file:///android_asset/{1}""); 
	}} 
	body {{ padding:0; margin:0; font-family:custom_font_face; }}
	</style>
	<body>
		{0}
	</body>
</html>
";

        public const string DefaultFontFamily = "Roboto, \"Helvetica Neue\", Arial, sans-serif";
        private string _fontFamily;

        public DefaultHtmlWrapper(string fontFamily = null)
        {
            _fontFamily = fontFamily ?? DefaultFontFamily;
        }

        public string WrapHtmlForMobile(string html)
        {
            return string.Format(MobileHtmlWrapperFormat, html, _fontFamily);
        }
    }
}
