// Stand-in for Android.Support.V4.App.FragmentManager (Android Support library v4): the fragments of an
// activity (or of a parent fragment), brought to its host's lifecycle state; committed transactions
// wait on the main looper (or run at once without one) and put each fragment's view into the
// container view found by id in the host's view tree.
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity _activity;
		readonly Fragment _parent;
		readonly List<FragmentTransaction> _pending = new List<FragmentTransaction> ();
		internal readonly List<Fragment> Added = new List<Fragment> ();
		int _hostState;
		bool _executing;

		internal FragmentManager (FragmentActivity activity, Fragment parent, int hostState)
		{
			_activity = activity;
			_parent = parent;
			_hostState = hostState;
		}

		public IList<Fragment> Fragments {
			get { return Added.ToArray (); }
		}

		public Fragment FindFragmentById (int id)
		{
			return Added.FindLast (f => f.ContainerId == id);
		}

		public FragmentTransaction BeginTransaction ()
		{
			return new FragmentTransaction (this);
		}

		internal void Enqueue (FragmentTransaction transaction)
		{
			_pending.Add (transaction);
			Looper.PostToMain (() => ExecutePendingTransactions ());
		}

		/// <summary>
		/// A nested call just returns false here; the support library throws IllegalStateException
		/// on recursive entry to executePendingTransactions.
		/// </summary>
		internal bool ExecutePendingTransactions ()
		{
			if (_executing || _pending.Count == 0)
				return false;
			_executing = true;
			try {
				while (_pending.Count > 0) {
					var transaction = _pending [0];
					_pending.RemoveAt (0);
					transaction.Run ();
				}
			} finally {
				_executing = false;
			}
			return true;
		}

		internal void Add (Fragment fragment, int containerId)
		{
			fragment.ContainerId = containerId;
			Added.Add (fragment);
			fragment.FragmentManager = this;
			MoveToState (fragment, _hostState);
			if (fragment.HasOptionsMenu)
				_activity.InvalidateOptionsMenu ();
		}

		internal void Remove (Fragment fragment)
		{
			if (!Added.Remove (fragment))
				return;
			MoveToState (fragment, Fragment.Initializing);
			fragment.FragmentManager = null;
			if (fragment.HasOptionsMenu)
				_activity.InvalidateOptionsMenu ();
		}

		internal void Dispatch (int state)
		{
			_hostState = state;
			if (state >= Fragment.ViewCreated)
				ExecutePendingTransactions ();
			foreach (var fragment in Added.ToArray ())
				MoveToState (fragment, state);
		}

		void MoveToState (Fragment f, int target)
		{
			if (f.State < target) {
				if (f.State == Fragment.Initializing) {
					f.Activity = _activity;
					f.ParentFragment = _parent;
					f.State = Fragment.Created;
					// Always a null bundle, as OnCreateView gets below: saved fragment state is
					// never restored, unlike the support library.
					f.OnCreate (null);
					f.Children?.Dispatch (Fragment.Created);
				}
				if (target >= Fragment.ViewCreated && f.State < Fragment.ViewCreated) {
					var container = f.ContainerId == 0 ? null : FindContainer (f.ContainerId);
					var view = f.OnCreateView (LayoutInflater.From (_activity), container, null);
					f.View = view;
					if (view != null && container != null)
						container.AddView (view);
					f.State = Fragment.ViewCreated;
					f.Children?.Dispatch (Fragment.ViewCreated);
				}
				if (target >= Fragment.Resumed && f.State < Fragment.Resumed) {
					f.State = Fragment.Resumed;
					f.OnResume ();
					f.Children?.Dispatch (Fragment.Resumed);
				}
			} else if (f.State > target) {
				if (f.State == Fragment.Resumed) {
					f.Children?.Dispatch (Fragment.ViewCreated);
					f.OnPause ();
					f.State = Fragment.ViewCreated;
				}
				if (f.State == Fragment.ViewCreated && target < Fragment.ViewCreated) {
					f.Children?.Dispatch (Fragment.Created);
					f.OnDestroyView ();
					var parent = f.View == null ? null : f.View.Parent as ViewGroup;
					if (parent != null)
						parent.RemoveView (f.View);
					f.View = null;
					f.State = Fragment.Created;
				}
				if (f.State == Fragment.Created && target < Fragment.Created) {
					f.Children?.Dispatch (Fragment.Initializing);
					f.OnDestroy ();
					f.State = Fragment.Initializing;
					f.Activity = null;
					f.ParentFragment = null;
				}
			}
		}

		ViewGroup FindContainer (int id)
		{
			var view = _parent == null ? _activity.FindViewById (id) : _parent.View?.FindViewById (id);
			if (view == null)
				throw new System.ArgumentException ("No view found for id 0x" + id.ToString ("x") + " for a fragment");
			return (ViewGroup)view;
		}

		internal bool DispatchCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			var show = false;
			foreach (var f in Added.ToArray ()) {
				if (f.HasOptionsMenu && f.MenuVisible) {
					show = true;
					f.OnCreateOptionsMenu (menu, inflater);
				}
				if (f.Children != null)
					show |= f.Children.DispatchCreateOptionsMenu (menu, inflater);
			}
			return show;
		}

		internal bool DispatchOptionsItemSelected (IMenuItem item)
		{
			foreach (var f in Added.ToArray ()) {
				if (f.HasOptionsMenu && f.MenuVisible && f.OnOptionsItemSelected (item))
					return true;
				if (f.Children != null && f.Children.DispatchOptionsItemSelected (item))
					return true;
			}
			return false;
		}

		internal void DispatchConfigurationChanged (Configuration newConfig)
		{
			foreach (var f in Added.ToArray ()) {
				f.OnConfigurationChanged (newConfig);
				f.Children?.DispatchConfigurationChanged (newConfig);
			}
		}

		internal void DispatchSaveInstanceState (Bundle outState)
		{
			foreach (var f in Added.ToArray ()) {
				f.OnSaveInstanceState (outState);
				f.Children?.DispatchSaveInstanceState (outState);
			}
		}
	}
}
