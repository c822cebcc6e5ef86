/*
 * Items list for the calendar that scrolls one row past the last match scored "-" the first time
 * an item change finds such a match beyond the first row.
 */
using System;

using Android;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Reactive.Linq;
using ReactiveUI;
using Android.Support.V4.App;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;

namespace BrilaNex
{
	public class CalendarItemsFragment : ItemsFragment
	{
		/// <summary>
		/// Set after the first scroll, so later item changes do not move the list again.
		/// </summary>
		bool _scrolled;

		public static CalendarItemsFragment NewInstance (ItemsViewModel viewmodel, string contract)
		{
			var f = new CalendarItemsFragment  {
				ViewModel = viewmodel
			};
			Bundle args = new Bundle ();
			args.PutString ("contract", contract);
			f.Arguments = args;
			return f;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			System.IDisposable itemsChangedSubscription = ViewModel.Items.Changed.Subscribe(_ =>
				{
					int index = CalendarHelper.GetMatchToScrollToIndex(ViewModel.Items);
					// An index of 0 or -1 skips scrolling. For example, a match at index 5 in ten
					// items scrolls to position 6.
					if(index>0 && (!_scrolled)){
						_scrolled = true;
						index = Math.Min(index+1, ViewModel.Items.Count);
						GetRecyclerView().ScrollToPosition(index);
					}
				});
			RegisterDisposable(itemsChangedSubscription);
		}


	}
}
