// Stand-in for Android.Support.V7.Widget.AppCompatButton (Android Support library v7): a button with a
// background tint.
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;

namespace Android.Support.V7.Widget
{
	public class AppCompatButton : Button
	{
		public AppCompatButton (Context context) : base (context)
		{
		}

		public AppCompatButton (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public ColorStateList SupportBackgroundTintList { get; set; }
	}
}
