// Stand-in for Android.App.FragmentManager and FragmentTransaction (Android host, the platform fragments): the
// fragments of an activity, each in a container view, kept at the activity's state. A transaction's Replace
// runs when committed: later on the main thread, as Android does (at once when there is none).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity _activity;
		readonly List<Fragment> _fragments = new List<Fragment> ();
		int _state;

		internal FragmentManager (Activity activity)
		{
			_activity = activity;
		}

		public FragmentTransaction BeginTransaction ()
		{
			return new FragmentTransaction (this);
		}

		internal void Dispatch (int state)
		{
			_state = state;
			foreach (var fragment in _fragments.ToArray ())
				MoveTo (fragment, state);
		}

		internal void Add (Fragment fragment, int containerId)
		{
			fragment.ContainerId = containerId;
			_fragments.Add (fragment);
			MoveTo (fragment, _state);
		}

		internal void Remove (Fragment fragment)
		{
			if (_fragments.Remove (fragment))
				MoveTo (fragment, Fragment.Initializing);
		}

		internal void RemoveIn (int containerId)
		{
			foreach (var fragment in _fragments.Where (f => f.ContainerId == containerId).ToArray ())
				Remove (fragment);
		}

		/// <summary>
		/// Only OnCreate (always with a null bundle), OnCreateView and OnDestroy are called here;
		/// Android also calls attach, start, resume, pause, stop and view-destroy callbacks.
		/// </summary>
		void MoveTo (Fragment f, int state)
		{
			while (f.State < state) {
				switch (f.State) {
				case Fragment.Initializing:
					f.Activity = _activity;
					f.OnCreate (null);
					break;
				case Fragment.Created:
					var container = f.ContainerId == 0 ? null : _activity.FindViewById (f.ContainerId) as ViewGroup;
					f.View = f.OnCreateView (_activity.LayoutInflater, container, null);
					if (f.View != null && container != null)
						container.AddView (f.View);
					break;
				}
				f.State++;
			}
			while (f.State > state) {
				switch (f.State) {
				case Fragment.ActivityCreated:
					if (f.View != null && f.View.Parent is ViewGroup)
						((ViewGroup)f.View.Parent).RemoveView (f.View);
					f.View = null;
					break;
				case Fragment.Created:
					f.OnDestroy ();
					f.Activity = null;
					break;
				}
				f.State--;
			}
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager _manager;
		readonly List<Action> _operations = new List<Action> ();
		bool _committed;

		internal FragmentTransaction (FragmentManager manager)
		{
			_manager = manager;
		}

		public FragmentTransaction Replace (int containerViewId, Fragment fragment)
		{
			_operations.Add (() => {
				_manager.RemoveIn (containerViewId);
				_manager.Add (fragment, containerViewId);
			});
			return this;
		}

		// Like Android, a transaction commits once.
		public int Commit ()
		{
			if (_committed)
				throw new InvalidOperationException ("commit already called");
			_committed = true;
			Action run = () => {
				foreach (var operation in _operations)
					operation ();
			};
			Looper.PostToMain (run);
			// Always 0 here, whereas Android returns a negative number for a transaction not added
			// to the back stack.
			return 0;
		}
	}
}
