// Stand-in for Android.Widget.EditText (Android host): a text field the user types into (the device's `type`).
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public class EditText : TextView
	{
		public EditText (Context context) : base (context)
		{
			Focusable = true;
		}

		public EditText (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Focusable = true;
		}
	}
}
