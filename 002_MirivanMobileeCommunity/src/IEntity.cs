/*
 * Entity contract: a string Id plus a Save that returns a bool.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IEntity
	{
		string Id { get; }

		bool Save ();
	}
}
