// Stand-in for Android.Widget.SearchView (Android host, the framework's): a search field; named by extension
// methods only (the app's search views are the Support library's).
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public class SearchView : LinearLayout
	{
		public SearchView (Context context) : base (context)
		{
		}

		public SearchView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}
	}
}
