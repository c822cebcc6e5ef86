// Stand-in for Android.Support.V7.Widget.GridLayoutManager (Android Support library v7): places a
// RecyclerView's items in rows of SpanCount columns, each item as wide as its SpanSizeLookup says.
using Android.Content;
using Android.Graphics;

namespace Android.Support.V7.Widget
{
	public class GridLayoutManager : LinearLayoutManager
	{
		int _spanCount;
		SpanSizeLookup _lookup;

		public GridLayoutManager (Context context, int spanCount) : base (context)
		{
			_spanCount = spanCount;
		}

		public int SpanCount {
			get { return _spanCount; }
			set {
				_spanCount = value;
				RecyclerView?.Relayout ();
			}
		}

		public void SetSpanSizeLookup (SpanSizeLookup spanSizeLookup)
		{
			_lookup = spanSizeLookup;
			RecyclerView?.Relayout ();
		}

		internal override Rect[] Place (int count, int width)
		{
			var bounds = new Rect[count];
			// A span count below 1 is treated as 1 and a span size outside 1..spans is clamped,
			// where the real GridLayoutManager throws for either.
			var spans = System.Math.Max (1, _spanCount);
			var rows = new int[count];
			var columns = new int[count];
			var sizes = new int[count];
			int row = 0, column = 0;
			for (var i = 0; i < count; i++) {
				sizes [i] = System.Math.Clamp (_lookup == null ? 1 : _lookup.GetSpanSize (i), 1, spans);
				if (column + sizes [i] > spans) {
					row++;
					column = 0;
				}
				rows [i] = row;
				columns [i] = column;
				column += sizes [i];
			}
			var top = ScrolledPosition >= 0 && ScrolledPosition < count ? rows [ScrolledPosition] : 0;
			for (var i = 0; i < count; i++)
				bounds [i] = new Rect {
					Left = columns [i] * width / spans, Right = (columns [i] + sizes [i]) * width / spans,
					Top = (rows [i] - top) * RowHeight, Bottom = (rows [i] - top + 1) * RowHeight
				};
			return bounds;
		}

		public abstract class SpanSizeLookup : Java.Lang.Object
		{
			public abstract int GetSpanSize (int position);
		}
	}
}
