/*
 * Shows the actions of an ActionCategoryViewModel as a vertical list and passes taps back to the
 * view model. NewInstance must set ViewModel before OnCreate, because OnCreate builds the adapter
 * from it and OnCreateView reads it again for the background tint. Item clicks arrive as an index
 * through RecyclerViewItemClickSupport and run SelectActionAtIndexCommand.
 */
using System.Reactive.Disposables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using ReactiveUI;
using Android.Support.V7.Widget;
using Android.App;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionCategoryFragment : BaseFragment, RecyclerViewItemClickSupport.IOnItemClickListener
	{
		RecyclerView _recyclerview;
		RecyclerView.Adapter _adapter;
		
		public static ActionCategoryFragment NewInstance (ActionCategoryViewModel vm)
		{	
			var frag = new ActionCategoryFragment ();
			frag.ViewModel = vm;
			return frag;
		}

		#region properties
		public ActionCategoryViewModel ViewModel { get; set; }
		#endregion
		
		#region overrides methods
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
            _adapter = new ActionCategoryAdapter(Activity, ViewModel);
		}
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var rootView = inflater.Inflate (Resource.Layout.fragment_action_category, container, false);
			_recyclerview = rootView.FindViewById<RecyclerView> (Resource.Id.recyclerview);
			_recyclerview.HasFixedSize = true;
			_recyclerview.SetLayoutManager (new LinearLayoutManager (Activity));
			// The 6 dip spacing is converted to pixels for the current screen, so at a display
			// density of 2.0 it becomes 12 px.
			_recyclerview.AddItemDecoration(new SpacesItemDecoration((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 6, Resources.DisplayMetrics)));
			// Tints the list with the circuit's background colour at 30% opacity, and only when a
			// circuit design is attached; otherwise no tint is set here.
			if (ViewModel.CircuitDesignVM != null)
				_recyclerview.SetBackgroundColor (ViewModel.CircuitDesignVM.GetCircuit ().BackgroundColor.ColorWithAlpha(0.3f).ToAndroidColor()); 
			_recyclerview.SetAdapter (_adapter);
			RecyclerViewItemClickSupport.AddOnItemClickListener (_recyclerview, this);
			rootView.SetBackgroundColor (Android.Graphics.Color.White);
			return rootView;
		}
        #endregion

        #region RecyclerViewItemClickSupport.IOnItemClickListener implementation
        public void OnItemClickAtIndex (int index)
        {
            ViewModel.SelectActionAtIndexCommand.Execute(index);
        }
        #endregion

	}
}
