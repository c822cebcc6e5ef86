/*
 * A pager adapter that creates one ItemCarouselFragment per element of the supplied list. It holds
 * the list by reference, so Count follows later changes to that list.
 */
using System;
using Android.Content;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using System.Linq;
using Android.Views;

namespace Mirivan.Mobile.eCommunity
{
	public class ItemsCarouselAdapter : FragmentStatePagerAdapter
	{
		private List<ProximityElement<ItemViewModel>> _items;
		private Context _context;
		private ItemsViewModel _itemsVM;

		public ItemsCarouselAdapter (FragmentManager fm, Context context, List<ProximityElement<ItemViewModel>> items, ItemsViewModel itemsVM) : base(fm)
		{
			_context = context;
			_items = items;
			_itemsVM = itemsVM;
		}

		#region implemented abstract members of FragmentStatePagerAdapter

		public override Android.Support.V4.App.Fragment GetItem (int position)
		{
			return ItemCarouselFragment.NewInstance (_items.ElementAt (position));
		}

		/// <summary>
		/// Returning PositionNone marks every page as stale on NotifyDataSetChanged, so the pager
		/// recreates all pages from the current list.
		/// </summary>
		public override int GetItemPosition (Java.Lang.Object objectValue)
		{
			return PositionNone;
		}

		public override int Count {
			get {
				return _items.Count;
			}
		}

		#endregion		
	}
}
