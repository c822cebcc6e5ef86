namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// The minimum data needed to route to an item screen.
	/// </summary>
	public interface IRoutableItem : IItem
	{
	}
}
