/*
 * Loads a TrueType font from the app's fonts asset folder and makes it the shared default for
 * regular, bold, italic and bold-italic text.
 */
using AGraphics = Android.Graphics;
using Splat;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class Fonts : IFonts
	{
		public void SetAppFonts (string fontName) {
			try {
				// The path is built as "fonts/" + name + ".ttf", so "Roboto" loads
				// "fonts/Roboto.ttf"; if loading throws, the catch leaves every previous default
				// unchanged.
				var font = AGraphics.Typeface.CreateFromAsset(AndroidContext.SharedContext.Assets, "fonts/" + fontName +".ttf");
				
				AResource.Fonts.DefaultFont = font;
				AResource.Fonts.DefaultFontBold = font;
				AResource.Fonts.DefaultFontItalic = font;
				AResource.Fonts.DefaultFontItalicBold = font;
			} catch (System.Exception) {
			}
		}
	}
}
