// Stand-in for Android.Util.ComplexUnitType (Android host): the unit of a dimension.
namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1
	}
}
