/*
 * An entity that is also Favouritable, with a title, subtitle and service id.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IItem : IEntity, Favouritable 
	{
		string Title { get; }

		string Subtitle { get; }

		string ServiceId { get; }
	}
}
