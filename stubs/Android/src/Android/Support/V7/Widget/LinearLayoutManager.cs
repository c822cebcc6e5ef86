// Stand-in for Android.Support.V7.Widget.LinearLayoutManager (Android Support library v7): places a
// RecyclerView's items in one column of fixed-height rows, the scrolled-to item at the top.
using Android.Content;
using Android.Graphics;

namespace Android.Support.V7.Widget
{
	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		internal const int RowHeight = 150;

		public LinearLayoutManager (Context context)
		{
		}

		public int FindFirstVisibleItemPosition ()
		{
			var count = RecyclerView == null ? 0 : RecyclerView.ChildCount;
			return count == 0 ? -1 : System.Math.Clamp (ScrolledPosition, 0, count - 1);
		}

		internal override Rect[] Place (int count, int width)
		{
			var bounds = new Rect[count];
			for (var i = 0; i < count; i++) {
				var top = (i - ScrolledPosition) * RowHeight;
				bounds [i] = new Rect { Left = 0, Top = top, Right = width, Bottom = top + RowHeight };
			}
			return bounds;
		}
	}
}
