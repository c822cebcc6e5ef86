// Stand-in for Android.Widget.Button (Android host): a clickable text view.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public class Button : TextView
	{
		public Button (Context context) : base (context)
		{
			Clickable = true;
		}

		public Button (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Clickable = true;
		}
	}
}
