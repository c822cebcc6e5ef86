/*
 * Shows the children of an encyclopedia folder view model as a single-column list and sends taps
 * back to that view model. The adapter is built once in OnCreate and attached to the RecyclerView
 * each time the view is inflated. The index of a tapped row goes to the folder's selection
 * command.
 */
using Android.Support.V7.Widget;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class EncyclopediaFragment : BaseFragment, RecyclerViewItemClickSupport.IOnItemClickListener
	{
		RecyclerView _recyclerview;
		EncyclopediaAdapter _adapter;

		public EncyclopediaFolderViewModel ViewModel { get; set; }

		public static EncyclopediaFragment NewInstance (EncyclopediaFolderViewModel vm)
		{
			return new EncyclopediaFragment {
				ViewModel = vm
			};
		}

		public override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// ViewModel must already be assigned, as NewInstance does, because its Children feed
			// the adapter here.
			_adapter = new EncyclopediaAdapter (ViewModel.Children, Activity);
		}

		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.fragment_encyclopedia, container, false);
			_recyclerview = view.FindViewById<RecyclerView> (Resource.Id.recyclerview);
			_recyclerview.HasFixedSize = true;
			// A grid with a span count of 1 lays the items out as a single column.
			_recyclerview.SetLayoutManager (new GridLayoutManager (Activity, 1));
			_recyclerview.SetAdapter (_adapter);
			RecyclerViewItemClickSupport.AddOnItemClickListener (_recyclerview, this);
			return view;
		}

		public void OnItemClickAtIndex (int index)
		{
			ViewModel.SelectChildAtIndex.Execute (index);
		}
	}
}
