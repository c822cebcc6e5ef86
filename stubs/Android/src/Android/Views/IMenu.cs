// Stand-in for Android.Views.IMenu (Android host): a screen's options menu.
namespace Android.Views
{
	public interface IMenu
	{
	}
}
