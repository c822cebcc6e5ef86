/*
 * Contract for applying a font, given by name, across the app.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IFonts
	{
		void SetAppFonts (string fontName);
	}
}
