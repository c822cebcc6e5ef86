// Stand-in for Android.Widget.AbsoluteLayout (Android host): children at given positions (the base of WebView).
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout (Context context) : base (context)
		{
		}

		public AbsoluteLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}
	}
}
