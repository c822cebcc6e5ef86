// Stand-in for Android.Util.TypedValue (Android host): converts a dimension to pixels for a screen.
namespace Android.Util
{
	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			return unit == ComplexUnitType.Dip ? value * metrics.Density : value;
		}
	}
}
