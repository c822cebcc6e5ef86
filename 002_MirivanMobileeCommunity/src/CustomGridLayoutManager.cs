/*
 * Grid layout whose header and footer cells stretch across every column. The manager holds the
 * header, the footer and the item count, and at construction it installs a span lookup that reads
 * those values back for each position.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Runtime;

namespace Mirivan.Mobile.eCommunity
{
	public class CustomGridLayoutManager : GridLayoutManager
	{
		public View HeaderView { get; set; }
		public View FooterView { get; set; }
		public int ItemsCount { get; set; }

		public CustomGridLayoutManager (Context context, int spanCount) 
			: base (context, spanCount)
		{
			this.SetSpanSizeLookup (new CustomGridLayoutManagerSpanSizeLookup (this));
		}
	}

	class CustomGridLayoutManagerSpanSizeLookup : GridLayoutManager.SpanSizeLookup
	{
		CustomGridLayoutManager _layoutManager;

		public CustomGridLayoutManagerSpanSizeLookup (CustomGridLayoutManager layoutManager)
		{
			_layoutManager = layoutManager;
		}

		/// <summary>
		/// Position 0 gets the full span when a header is set, and position ItemsCount - 1 gets it
		/// when a footer is set. For example, with 3 spans and ItemsCount 10, positions 0 and 9
		/// take 3 columns and the rest take 1.
		/// </summary>
		public override int GetSpanSize (int position)
		{
			var result = 1;
			if (_layoutManager.HeaderView != null && position == 0) {
				result = _layoutManager.SpanCount;
			} else if (_layoutManager.FooterView != null && position == _layoutManager.ItemsCount - 1) {
				result = _layoutManager.SpanCount;
			}
			return result;
		}
	}
}
