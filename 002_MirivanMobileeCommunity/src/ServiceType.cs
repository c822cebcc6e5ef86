/*
 * Service types; Default, valued 0, is the only member.
 */
namespace Mirivan.Mobile.eCommunity
{
	public enum ServiceType
	{
		Default = 0
	}
}
