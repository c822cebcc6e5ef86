// Stand-in for Android.Content.PM.ScreenOrientation (Android host): the orientation an activity asks for.
namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		Sensor = 4
	}
}
