// Stand-in for Android.Views.IMenu (Android host): a screen's options menu.
namespace Android.Views
{
	public interface IMenu
	{
		IMenuItem Add (string title);
		IMenuItem Add (int groupId, int itemId, int order, string title);
		void RemoveItem (int id);
		void Clear ();
		int Size ();
		IMenuItem GetItem (int index);
	}
}
