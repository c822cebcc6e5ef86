// Stand-in for Android.Widget.TextView (Android host): a view showing text.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView (Context context) : base (context)
		{
		}
	}
}
