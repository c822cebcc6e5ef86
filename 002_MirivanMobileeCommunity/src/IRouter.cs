/*
 * Base router contract whose single member is GoBack, taking a NavigationContext.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IRouter
	{
		void GoBack (NavigationContext context);
	}
}
