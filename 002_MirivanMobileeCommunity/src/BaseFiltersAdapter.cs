/*
 * Abstract list adapter base for filter rows: subclasses build each row from Filters by position,
 * and this base supplies the count while offering no item object and no stable id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    public abstract class BaseFiltersAdapter : BaseAdapter
    {
		public IEnumerable<FilterInfoViewModel> Filters { get; set; }

		public LayoutInflater Inflater { get; set; }

		public Context Context { get; set; }

		public BaseFiltersAdapter() : base() {
		}

		public override Java.Lang.Object GetItem(int position)
		{
			// No item object is exposed; rows read Filters by position instead.
			return null;
		}

		public override long GetItemId(int position)
		{
			// -1 gives every row the same non-stable id.
			return -1L;
		}

		public override int Count
		{
			get {
				return Filters.Count();
			}
		}
    }
}
