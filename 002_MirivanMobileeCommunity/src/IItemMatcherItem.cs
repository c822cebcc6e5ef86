/*
 * Contract for any object that can hand back an Item.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IItemMatcherItem
	{
		Item GetItem ();
	}
}
