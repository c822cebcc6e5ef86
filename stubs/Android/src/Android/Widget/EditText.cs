// Stand-in for Android.Widget.EditText (Android host): a text field the user types into (the device's `type`).
using System;
using Android.Content;
using Android.Runtime;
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

		public EditText (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Focusable = true;
		}

		protected EditText (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
