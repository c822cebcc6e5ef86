/*
 * Routing inputs for a service: an action URL, a featured flag, a type and ids.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IRoutableService
	{
		string ActionUrl { get; }

		bool Featured { get; }

		ServiceType ServiceType { get; }

		string ServiceId { get; }

		string ServiceCustomId { get; }
	}
}
