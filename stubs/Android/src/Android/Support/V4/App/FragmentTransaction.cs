// Stand-in for Android.Support.V4.App.FragmentTransaction (Android Support library v4): the adds,
// replaces and removes of fragments that its manager runs once committed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Support.V4.App
{
	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager _manager;
		readonly List<Action> _ops = new List<Action> ();
		bool _committed;

		internal FragmentTransaction (FragmentManager manager)
		{
			_manager = manager;
		}

		public FragmentTransaction Add (int containerViewId, Fragment fragment)
		{
			_ops.Add (() => {
				if (_manager.Added.Contains (fragment))
					throw new InvalidOperationException ("Fragment already added: " + fragment);
				_manager.Add (fragment, containerViewId);
			});
			return this;
		}

		public FragmentTransaction Replace (int containerViewId, Fragment fragment)
		{
			_ops.Add (() => {
				foreach (var old in _manager.Added.Where (f => f.ContainerId == containerViewId && f != fragment).ToArray ())
					_manager.Remove (old);
				if (!_manager.Added.Contains (fragment))
					_manager.Add (fragment, containerViewId);
			});
			return this;
		}

		public FragmentTransaction Remove (Fragment fragment)
		{
			_ops.Add (() => _manager.Remove (fragment));
			return this;
		}

		/// <summary>
		/// There is no check for saved state; the support library throws IllegalStateException when
		/// commit comes after OnSaveInstanceState.
		/// </summary>
		public int Commit ()
		{
			if (_committed)
				throw new InvalidOperationException ("commit already called");
			_committed = true;
			_manager.Enqueue (this);
			return -1;
		}

		internal bool IsEmpty {
			get { return _ops.Count == 0; }
		}

		internal void Run ()
		{
			foreach (var op in _ops)
				op ();
		}
	}
}
