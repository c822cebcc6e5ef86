// Stand-in for Android.Views.MenuInflater (Android host): fills menus from menu resources.
namespace Android.Views
{
	public class MenuInflater : Java.Lang.Object
	{
	}
}
