/*
 * Feeds a ViewPager with one ItemFragment per ProximityElement, built from its item view model.
 * Count and ElementAt walk the enumerable on each call, so it is read live.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System.Collections.Generic;
	using System.Linq;
	using Android.Support.V4.App;
	using Android.Runtime;

	class ItemsPagerAdapter : FragmentStatePagerAdapter
	{
		IEnumerable<ProximityElement<ItemViewModel>> _items;

		public ItemsPagerAdapter (IEnumerable<ProximityElement<ItemViewModel>> items, FragmentManager fm): base (fm)
		{
			_items = items;
		}

		public override Fragment GetItem (int position)
		{
			return ItemFragment.NewInstance (_items.ElementAt (position).Element);
		}

		public override int Count { 
			get { 
				return _items.Count ();
			}
		}
	}
}
