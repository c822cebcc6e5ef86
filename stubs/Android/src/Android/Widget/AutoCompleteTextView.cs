// Stand-in for Android.Widget.AutoCompleteTextView (Android host): a text field offering completions.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView (Context context) : base (context)
		{
		}

		public AutoCompleteTextView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}
	}
}
