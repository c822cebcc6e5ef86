// Stand-in for Android.Widget.ListView (Android host): a vertical list: its header views, then a row per
// adapter position. Item positions count the headers, as on Android.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class ListView : AbsListView
	{
		readonly List<View> _headers = new List<View> ();
		readonly List<View> _rows = new List<View> ();

		public ListView (Context context) : base (context)
		{
		}

		public ListView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public IListAdapter Adapter {
			get { return (IListAdapter)RawAdapter; }
			set { RawAdapter = value; }
		}

		public int HeaderViewsCount {
			get { return _headers.Count; }
		}

		public void AddHeaderView (View v)
		{
			_headers.Add (v);
			DataChanged ();
		}

		protected override void LayoutChildren ()
		{
			var old = new List<View> (_rows);
			RemoveAllViews ();
			_rows.Clear ();
			foreach (var header in _headers)
				AddView (header);
			for (var position = 0; position < Count; position++) {
				var row = ObtainView (position, position < old.Count ? old [position] : null);
				_rows.Add (row);
				AddView (row);
			}
		}

		// The device's tap on row N of the adapter (N counted without the headers).
		public bool PerformRowClick (int row)
		{
			if (row < 0 || row >= _rows.Count)
				return false;
			return PerformItemClick (_rows [row], row + _headers.Count, RawAdapter.GetItemId (row));
		}
	}
}
