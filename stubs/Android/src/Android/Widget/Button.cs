// Stand-in for Android.Widget.Button (Android host): a clickable text view.
using System;
using Android.Content;
using Android.Runtime;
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

		public Button (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Clickable = true;
		}

		protected Button (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
