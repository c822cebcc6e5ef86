// Stand-in for Android.Widget.IAdapter, IListAdapter and ISpinnerAdapter (Android host): the rows of an adapter
// view, each made by GetView.
using Android.Database;
using Android.Views;

namespace Android.Widget
{
	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver (DataSetObserver observer);
		void UnregisterDataSetObserver (DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView (int position, View convertView, ViewGroup parent);
	}
}
