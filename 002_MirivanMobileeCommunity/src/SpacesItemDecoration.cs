/*
 * Gives every item the same fixed margins on each side, in pixels.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Mirivan.Mobile.eCommunity
{
    public class SpacesItemDecoration : RecyclerView.ItemDecoration
    {
		private int _top;
		private int _right;
		private int _bottom;
		private int _left;

		/// <summary>
		/// The single-value form spaces the top, left and right, and leaves the bottom at 0.
		/// </summary>
		public SpacesItemDecoration (int space) {
			_top = space;
			_right = space;
			_left = space;
			_bottom = 0;
		}

		public SpacesItemDecoration (int top, int right, int bottom, int left) {
			_top = top;
			_right = right;
			_bottom = bottom;
			_left = left;
		}

		public override void GetItemOffsets (Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
		{
			outRect.Left = _left;
			outRect.Right = _right;
			outRect.Top = _top;
			outRect.Bottom = _bottom;
		}
    }
}
