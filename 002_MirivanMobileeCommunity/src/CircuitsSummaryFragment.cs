/*
 * Lists circuits in a grid grouped into segments, with one action bar tab per segment.
 * OnCreateView sets up a grid where section headers span the full row. Every resume runs
 * LoadCircuits, with a progress dialog tied to the loading status. Each new Segments list rebuilds
 * the tabs, and a tab tap passes its index to SelectSegmentAtIndex. Each change of SelectedSegment
 * gives the adapter that segment's cells and resubscribes to their changes. Item taps go to the
 * selected segment's SelectCellAtIndex, and rotation recomputes the column count.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitsSummaryFragment : BaseFragment, Android.Support.V7.App.ActionBar.ITabListener, RecyclerViewItemClickSupport.IOnItemClickListener
	{
		#region Constructor
		public static CircuitsSummaryFragment NewInstance(CircuitsSummaryViewModel vm)
		{
			return new CircuitsSummaryFragment {
				ViewModel = vm
			};
		}
		#endregion
		#region ViewModel
		public CircuitsSummaryViewModel ViewModel { get; set; }
		#endregion
		#region Life cycle
		RecyclerView _recyclerView;
		CircuitsSummaryAdapter _adapter;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_circuits_summary, container, false);
			_recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerview);
			SetupRecyclerView();
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			// Loading starts again with default options on every resume, not only the first.
			ViewModel.LoadCircuits.Execute(LoadingViewModelLoadDataOptions.Default);
		}
		#endregion
		void SetupRecyclerView ()
		{
			_recyclerView.HasFixedSize = true;
			var columnCount = GetNumberOfColumns();
			var layoutManager = new GridLayoutManager(Activity, columnCount);
			// The lookup is given the same column count so header cells can span the whole row.
			layoutManager.SetSpanSizeLookup(new CircuitsSummarySpanSizeLookup(ViewModel, columnCount));
			_recyclerView.SetLayoutManager(layoutManager);
			_recyclerView.AddItemDecoration(new SpacesItemDecoration((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics)));
			_adapter = new CircuitsSummaryAdapter(Activity);
			_recyclerView.SetAdapter(_adapter);

			// Each disposable returned by the progress dialog helper is registered with the
			// fragment.
			CVProgressDialog.ShowProgressDialogWithLoadingStatus(ViewModel.LoadingStatus, Activity, ViewModel.CancelCircuitsLoading)
				.ForEach(RegisterDisposable);

			//Setup segments
			((BaseActivity)Activity).SupportActionBar.NavigationMode = Android.Support.V7.App.ActionBar.NavigationModeTabs;
			// Tabs are cleared and re-added in segment order, so a tab's position matches the
			// segment index used by OnTabSelected.
			RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.Segments)
			                   	.WhereNotNull()
			                   	.Subscribe(segments => {
			   	((BaseActivity)Activity).SupportActionBar.RemoveAllTabs();
			   	foreach (var segment in segments)
			   	{
			   		((BaseActivity)Activity).SupportActionBar.AddTab(
			   			((BaseActivity)Activity).SupportActionBar.NewTab()	
			   	      					.SetText(segment.Title)
			   	      					.SetTabListener(this)
			   		);
			   	}
			}));

			//Setup cells
			IDisposable cellsChangedSubscription = null;
			// Both locals live in the closure and hold the subscriptions for the selected segment;
			// they are disposed when another segment is chosen, so only one segment updates the
			// adapter.
			IDisposable cellsReplacedSubscription = null;
			RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.SelectedSegment)
			                   	.WhereNotNull()
			                   	.Subscribe(segment =>
			                	{
			_adapter.SetCells(segment.Cells);
			// The adapter is refreshed through the UI dispatcher.
			CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>  _adapter.NotifyDataSetChanged());

			if (cellsChangedSubscription != null) {
				cellsChangedSubscription.Dispose();
			}
			if (cellsReplacedSubscription != null) {
				cellsReplacedSubscription.Dispose();
			}
			// Changed covers items added to or removed from the current Cells collection.
			cellsChangedSubscription = segment.Cells.Changed.Subscribe(_ =>
			CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
				_adapter.SetCells(segment.Cells);
				_adapter.NotifyDataSetChanged();
			}));
			// Covers replacement of the Cells property itself. WhenAnyValue also emits at once, so
			// the adapter is set again right after subscribing.
			cellsReplacedSubscription = segment.WhenAnyValue(s => s.Cells).Subscribe(_ =>
			CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
				_adapter.SetCells(segment.Cells);
				_adapter.NotifyDataSetChanged();
			}));
			}));
			// Set recycler view item click listener
			RecyclerViewItemClickSupport.AddOnItemClickListener(_recyclerView, this);
		}

		#region Rotation state changes
		/// <summary>
		/// The span lookup stores its column count when constructed, so a new lookup is built
		/// whenever the column count changes.
		/// </summary>
		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			var layoutManager = _recyclerView.GetLayoutManager();
			if (layoutManager is GridLayoutManager)
			{
				var columnCount = GetNumberOfColumns();
				((GridLayoutManager)layoutManager).SpanCount = columnCount;
				((GridLayoutManager)layoutManager).SetSpanSizeLookup(new CircuitsSummarySpanSizeLookup(ViewModel, columnCount));
			}
			CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
			{
				_recyclerView.Invalidate();
				_adapter.NotifyDataSetChanged();
			});
		}
		#endregion
		#region Tabs
		public void OnTabReselected(Android.Support.V7.App.ActionBar.Tab tab, Android.Support.V4.App.FragmentTransaction ft)
		{
		}

		public void OnTabSelected(Android.Support.V7.App.ActionBar.Tab tab, Android.Support.V4.App.FragmentTransaction ft)
		{
			// The tab position is passed as a uint segment index.
			ViewModel.SelectSegmentAtIndex.Execute((uint)tab.Position);
		}

		public void OnTabUnselected(Android.Support.V7.App.ActionBar.Tab tab, Android.Support.V4.App.FragmentTransaction ft)
		{
		}
		#endregion
		#region Item interaction
		public void OnItemClickAtIndex(int index)
		{
			// The index is passed as a uint and needs a non-null SelectedSegment.
			ViewModel.SelectedSegment.SelectCellAtIndex.Execute((uint)index);
		}
		#endregion
		#region Grid view columns
		int GetNumberOfColumns ()
		{
			// Same width rule as the steps list: one column per full 360 dp, with a minimum of
			// one.
			return Math.Max(Resources.Configuration.ScreenWidthDp / 360, 1);
		}
		#endregion
	}

	/// <summary>
	/// Gives section headers the full row and every other cell one column, e.g. with 2 columns a
	/// header takes 2 and a cell takes 1.
	/// </summary>
	class CircuitsSummarySpanSizeLookup : GridLayoutManager.SpanSizeLookup
	{
		readonly CircuitsSummaryViewModel _viewmodel;
		readonly int _spanCount;

		public CircuitsSummarySpanSizeLookup(CircuitsSummaryViewModel viewmodel, int spanCount)
		{
			_viewmodel = viewmodel;
			_spanCount = spanCount;
		}

		public override int GetSpanSize(int position)
		{
			// Reads the view model's current SelectedSegment rather than the adapter's copy of the
			// cells. ElementAt throws for a position outside that collection.
			return _viewmodel.SelectedSegment.Cells.ElementAt(position).IsSectionHeader ? _spanCount : 1;
		}
	}
}
