// Stand-in for Android.Views.MenuInflater (Android host): fills menus from menu resources.
using Android.Content;

namespace Android.Views
{
	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater (Context context)
		{
			Context = context;
		}

		public Context Context { get; private set; }
	}
}
