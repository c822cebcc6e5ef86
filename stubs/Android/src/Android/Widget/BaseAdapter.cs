// Stand-in for Android.Widget.BaseAdapter (Android host): the base of list and spinner adapters;
// NotifyDataSetChanged tells the adapter views showing it to rebuild their rows.
using System.Collections.Generic;
using Android.Database;
using Android.Views;

namespace Android.Widget
{
	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> _observers = new List<DataSetObserver> ();

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView (int position, View convertView, ViewGroup parent)
		{
			return GetView (position, convertView, parent);
		}

		public void RegisterDataSetObserver (DataSetObserver observer)
		{
			_observers.Add (observer);
		}

		public void UnregisterDataSetObserver (DataSetObserver observer)
		{
			_observers.Remove (observer);
		}

		public void NotifyDataSetChanged ()
		{
			foreach (var observer in _observers.ToArray ())
				observer.OnChanged ();
		}
	}
}
