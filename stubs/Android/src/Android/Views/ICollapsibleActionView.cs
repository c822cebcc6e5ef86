// Stand-in for Android.Views.ICollapsibleActionView (Android host): an action view told when its menu item
// expands it into the action bar and collapses it.
namespace Android.Views
{
	public interface ICollapsibleActionView
	{
		void OnActionViewExpanded ();
		void OnActionViewCollapsed ();
	}
}
