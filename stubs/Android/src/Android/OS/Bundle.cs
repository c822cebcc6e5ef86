// Stand-in for Android.OS.Bundle (Android host): the saved state handed to lifecycle methods.
namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}
}
