/*
 * Travel modes numbered from 1, so a default value of 0 matches no member.
 */
namespace Mirivan.Mobile.eCommunity
{
	public enum LocomotionModeType
	{
		Bicycle = 1,
		Walk = 2,
		Horse = 3,
		Boat = 4,
		Plane = 5,
		Car = 6,
		Moto = 7,
		Paramotor = 8
	}
}
