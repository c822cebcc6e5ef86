// Stand-in for Android.Widget.Switch (Android host): an on/off switch.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public class Switch : CompoundButton
	{
		public Switch (Context context) : base (context)
		{
		}

		public Switch (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		protected Switch (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
