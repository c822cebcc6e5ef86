using Android.Content;
using Android.Util;
using Android.Views;

namespace Mirivan.Mobile.eCommunity
{
	public class SquareWidthView : View
	{
		#region Lifecycle

		public SquareWidthView(Context context) : base(context)
		{
		}

		public SquareWidthView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public SquareWidthView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		#endregion

		#region Overrides

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// Passes the width measure spec as both width and height, so the
			// view is measured square to its width.
			int measured = widthMeasureSpec;
			base.OnMeasure(measured, measured);
		}

		#endregion
	}
}
