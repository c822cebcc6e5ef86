/*
 * Step kinds numbered from 1, so a default value of 0 matches no member.
 */
namespace Mirivan.Mobile.eCommunity
{
	public enum StepType
	{
		Arrival = 1,
		Departure = 2,
		Common = 3,
		Guidance = 4
	}
}
