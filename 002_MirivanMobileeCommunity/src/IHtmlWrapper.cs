/*
 * Contract that takes an HTML string and returns it wrapped for mobile.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IHtmlWrapper
	{
		string WrapHtmlForMobile (string html);
	}
}
