// Stand-in for Android.Support.V4.App.FragmentStatePagerAdapter (Android Support library v4): pages that
// are fragments from GetItem, added to the pager (as their container) and removed when the pager drops
// them, through transactions run at the end of each pager update; only the current page's fragment
// shows its options menu.
using System.Collections.Generic;
using Android.Support.V4.View;
using Android.Views;

namespace Android.Support.V4.App
{
	public abstract class FragmentStatePagerAdapter : PagerAdapter
	{
		readonly FragmentManager _manager;
		readonly List<Fragment> _fragments = new List<Fragment> ();
		FragmentTransaction _transaction;
		Fragment _primary;

		protected FragmentStatePagerAdapter (FragmentManager fm)
		{
			_manager = fm;
		}

		public abstract Fragment GetItem (int position);

		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			if (position < _fragments.Count && _fragments [position] != null)
				return _fragments [position];
			var fragment = GetItem (position);
			while (_fragments.Count <= position)
				_fragments.Add (null);
			_fragments [position] = fragment;
			fragment.MenuVisible = false;
			(_transaction ?? (_transaction = _manager.BeginTransaction ())).Add (container.Id, fragment);
			return fragment;
		}

		public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
		{
			if (position < _fragments.Count)
				_fragments [position] = null;
			(_transaction ?? (_transaction = _manager.BeginTransaction ())).Remove ((Fragment)@object);
		}

		public override bool IsViewFromObject (Android.Views.View view, Java.Lang.Object @object)
		{
			return ((Fragment)@object).View == view;
		}

		internal override void SetPrimaryItem (ViewGroup container, int position, Java.Lang.Object @object)
		{
			var fragment = (Fragment)@object;
			if (fragment == _primary)
				return;
			if (_primary != null)
				_primary.MenuVisible = false;
			if (fragment != null)
				fragment.MenuVisible = true;
			_primary = fragment;
		}

		internal override void FinishUpdate (ViewGroup container)
		{
			if (_transaction == null)
				return;
			_transaction.Commit ();
			_transaction = null;
			_manager.ExecutePendingTransactions ();
		}
	}
}
