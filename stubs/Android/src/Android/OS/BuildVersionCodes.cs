// Stand-in for Android.OS.BuildVersionCodes (Android host): Android API levels.
namespace Android.OS
{
	public enum BuildVersionCodes
	{
		Lollipop = 21
	}
}
