// Stand-in for Android.Support.V7.Widget.CardView (Android Support library v7): a frame with a card
// background colour and elevation.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Support.V7.Widget
{
	public class CardView : FrameLayout
	{
		public CardView (Context context) : base (context)
		{
		}

		public CardView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public int CardBackgroundColor { get; private set; }

		public float CardElevation { get; set; }

		public void SetCardBackgroundColor (int color)
		{
			CardBackgroundColor = color;
		}
	}
}
