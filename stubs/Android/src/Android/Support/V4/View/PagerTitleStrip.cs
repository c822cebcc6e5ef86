// Stand-in for Android.Support.V4.View.PagerTitleStrip (Android Support library v4): the strip of page
// titles above a ViewPager; a view group of text views.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
	public class PagerTitleStrip : ViewGroup
	{
		public PagerTitleStrip (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}
	}
}
