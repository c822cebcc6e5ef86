/*
 * Displays an ItemsViewModel's items in a grid with pull-to-refresh, a clickable header and footer
 * image, and an empty-state label. The caller must set ViewModel through NewInstance before
 * OnCreate, which copies the items into _items, picks an adapter and wires it; OnCreateView then
 * builds the grid, header and footer. Items are reloaded into the same _items list whenever the
 * view model's Items collection changes and on resume, and the column count is recomputed on
 * configuration changes. Header and footer image subscriptions live from OnCreateView to
 * OnDestroyView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Android.Views;
using ReactiveUI;
using Android.OS;
using Android.App;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Widget;
using Android.Content;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Gms.Common;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using Android.Util;
using Mirivan.Mobile.Toolkit;
using Android.Support.V4.Widget;

namespace Mirivan.Mobile.eCommunity
{
	public class ItemsFragment : BaseFragment, IViewFor<ItemsViewModel>, SwipeRefreshLayout.IOnRefreshListener
	{
		RecyclerView _recyclerview;
		TextView _statusTextview;
		BaseItemsAdapter _adapter;
		CustomGridLayoutManager _layoutManager;
		/// <summary>
		/// Local snapshot of ViewModel.Items handed to the adapter; every refresh clears and
		/// refills this same list instead of assigning a new one, then notifies the adapter.
		/// </summary>
		List<ProximityElement<ItemViewModel>> _items;
		string _contract;
		public ImageView HeaderView { get; protected set; }
		public SwipeRefreshLayout SwipeRefreshLayout { get; protected set; }
        /// <summary>
        /// Set once a header view is attached; _listview_ItemClick subtracts 1 from the clicked
        /// position while it is true, so the header is not counted as an item.
        /// </summary>
        bool _hasHeader;
        /// <summary>
        /// Holds the header and footer image subscriptions created in OnCreateView; it is replaced
        /// each time the view is built and disposed in OnDestroyView.
        /// </summary>
        CompositeDisposable _imageSubscriptions;

        public class Customize {
            /// <summary>
            /// Optional global decoration; when set, OnCreateView uses it instead of the default 2
            /// dip vertical spacing for every ItemsFragment.
            /// </summary>
            public static RecyclerView.ItemDecoration ItemDecoration;
        }

        public static ItemsFragment NewInstance (string contract, ItemsViewModel vm)
		{
			var frag = new ItemsFragment ();
			var bundle = new Bundle ();
			bundle.PutString ("contract", contract);
			frag.Arguments = bundle;
			frag.ViewModel = vm;
			return frag;
		}
		public RecyclerView GetRecyclerView(){
			return _recyclerview;	
		}
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
            _contract = Arguments.GetString("contract");
			_items = new List<ProximityElement<ItemViewModel>>();
			if (ViewModel.Items != null && ViewModel.Items.Count > 0) {
				_items.AddRange(ViewModel.Items.ToList());	
			}
            // Adapter lookup falls back in three steps: one registered under this contract, then
            // one under the shared "itemsbaseadapter" key, then a plain ItemsAdapter.
            this._adapter = DI.GetService<BaseItemsAdapter>(_contract);
            if (_adapter == null) {
                _adapter = DI.GetService<BaseItemsAdapter>("itemsbaseadapter");
            }
            if (_adapter == null) {
                _adapter = new ItemsAdapter();

                // Only for the default adapter: a parent whose Id contains "photos" is switched to
                // the gallery cell style before that style is copied to the adapter.
                if (ViewModel.Parent != null && ViewModel.Parent.Id.Contains("photos"))
                    ViewModel.Parent.CellsStyle = Service.CellStyle.Galery;

                if (ViewModel.Parent != null)
                    ((ItemsAdapter)_adapter).CellStyle = ViewModel.Parent.CellsStyle;
            }
            _adapter.Context = this.Activity;
            _adapter.Inflater = LayoutInflater.FromContext (this.Activity);
            _adapter.Items = _items;
            _adapter.ItemsVM = ViewModel;
            _adapter.SelectItemAtPositionCommand = ViewModel.SelectItemAtIndex;
            _adapter.CellHeight = (int)ViewModel.Cellheight;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var rootView = inflater.Inflate (Resource.Layout.fragment_items, container, false);

			_recyclerview = rootView.FindViewById<RecyclerView> (Resource.Id.recyclerview);
			_statusTextview = rootView.FindViewById<TextView> (Resource.Id.empty_textview);
			SwipeRefreshLayout = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);

			_recyclerview.HasFixedSize = true;
			_layoutManager = new CustomGridLayoutManager (this.Activity, GetNumberOfColumns());
			_adapter.LayoutManager = _layoutManager;
			_adapter.SetRecyclerView (_recyclerview);
			int decorationMargin = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 2, Resources.DisplayMetrics);
            if (ItemsFragment.Customize.ItemDecoration != null) {
                _recyclerview.AddItemDecoration(ItemsFragment.Customize.ItemDecoration);
            } else {
                _recyclerview.AddItemDecoration(new ItemsSpacesItemDecoration (0, decorationMargin, 0, decorationMargin));
            }
			_recyclerview.SetLayoutManager (_layoutManager);
			_recyclerview.SetAdapter (_adapter);
			_recyclerview.SetBackgroundResource (Android.Resource.Color.Transparent);
			SwipeRefreshLayout.SetOnRefreshListener (this);
			// Pull-to-refresh is disabled while the view model is in bucket mode; the
			// Items.Changed handler applies this rule again after each change.
			SwipeRefreshLayout.Enabled = !ViewModel.IsBucket;
			// Custom refresh colours are applied only when exactly four are configured; otherwise
			// the layout's own colours stay.
			if (AResource.Color.SwipeRefreshColors != null && AResource.Color.SwipeRefreshColors.Length == 4) {
                int[] colors =Array.ConvertAll(AResource.Color.SwipeRefreshColors, x=> x.ToAndroidColor().ToArgb());
                SwipeRefreshLayout.SetColorSchemeColors(colors);
            }

			HeaderView = new ImageView(this.Activity);
			HeaderView.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);
			HeaderView.SetScaleType(ImageView.ScaleType.CenterCrop);
			HeaderView.SetAdjustViewBounds(true);
			HeaderView.Clickable = false;
            _adapter.SetHeader(HeaderView);
            _hasHeader = true;
			var footer = new ImageView(this.Activity);
			footer.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);
			footer.SetScaleType(ImageView.ScaleType.CenterCrop);
			footer.SetAdjustViewBounds(true);
			footer.Clickable = false;
            _adapter.SetFooter(footer);
			HeaderView.Click += header_Click;
			footer.Click += footer_Click;

			// Disposing the previous set first means rebuilding the view does not leave earlier
			// subscriptions updating views from an older layout.
			if (_imageSubscriptions != null)
				_imageSubscriptions.Dispose ();
			_imageSubscriptions = new CompositeDisposable ();
			if (ViewModel.HeaderImageViewModel != null)
			{
				// WhenAnyValue emits the current Image at once and again on each change, so the
				// header shows its image as soon as the subscription is made.
				_imageSubscriptions.Add (ViewModel.HeaderImageViewModel.WhenAnyValue (vm => vm.Image).Subscribe((CVImage image) => {
					ImageViewTool.SetImageCVImage(image, HeaderView, null);
				}));
			}
			if (ViewModel.FooterImageViewModel != null) {
				_imageSubscriptions.Add (ViewModel.FooterImageViewModel.WhenAnyValue (vm => vm.Image).Subscribe ((CVImage image) => {
					ImageViewTool.SetImageCVImage(image, footer, null);
				}));
			}

			_statusTextview.Text = ViewModel.NoDataStatusText;

			return rootView;
		}

		public override void OnDestroyView ()
		{
			if (_imageSubscriptions != null) {
				_imageSubscriptions.Dispose ();
				_imageSubscriptions = null;
			}
			base.OnDestroyView ();
		}

		public override void OnConfigurationChanged (Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			var widthDp = Resources.Configuration.ScreenWidthDp;
			RefreshNumberOfColumns(widthDp);	
		}

		protected override IEnumerable<IDisposable> SetupBindings ()
		{
			// When the item collection changes, the refresh spinner is stopped and _items is
			// reloaded on the UI thread, since these steps touch views.
			yield return ViewModel.Items.Changed.Subscribe (_ => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>
				{
	                SwipeRefreshLayout.Refreshing = false;
	                SwipeRefreshLayout.Enabled = !ViewModel.IsBucket;
	                _items.Clear();
	                _items.AddRange (ViewModel.Items.ToList ());
	                _adapter.NotifyDataSetChanged();
				});
			});
			
			// Shows the status label with NoDataStatusText while the view model reports empty, and
			// hides it with blank text otherwise.
			yield return ViewModel.WhenAnyValue (vm=>vm.IsEmpty).Subscribe (empty=>
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>
				{
					_statusTextview.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
					_statusTextview.Text = empty ? ViewModel.NoDataStatusText : "";
				});
			});
		}

		public void RefreshNumberOfColumns(int widthInDp) {
			if (_recyclerview != null) {
				CustomGridLayoutManager layout = _recyclerview.GetLayoutManager() as CustomGridLayoutManager;
				// Existing child views are removed and recycled before the span count changes, so
				// the grid is rebuilt with the new number of columns rather than keeping the old
				// cells.
				layout.RemoveAndRecycleAllViews(new RecyclerView.Recycler(_recyclerview));
				layout.SpanCount = GetNumberOfColumns();
				_recyclerview.SetLayoutManager(layout);
				_adapter.NotifyDataSetChanged();
				_recyclerview.Invalidate ();	
			}
		}

		/// <summary>
		/// Gallery content (a parent Id containing "photos" or the gallery cell style) uses 3
		/// columns. Otherwise phones get 1; on tablets, once the fragment is added, each 360 dp of
		/// screen width gives one column, minus one while the parent shows its side panel, never
		/// below 1. Example: 800 dp gives 2, or 1 with the side panel; 300 dp gives 0, raised to 1.
		/// </summary>
		private int GetNumberOfColumns() {
			if (ViewModel.Parent != null) {
				if (ViewModel.Parent.Id.Contains ("photos") ||
					ViewModel.Parent.CellsStyle == Service.CellStyle.Galery) {
					return 3;
				}
			}
            int columns = 1;
            if (MobileDevice.IsPad && IsAdded) {
    			columns = Math.Max(Resources.Configuration.ScreenWidthDp / 360, 1);
                // The cast requires the parent fragment to be an ItemsListAndMapFragment whenever
                // this tablet branch runs.
                if (((ItemsListAndMapFragment)this.ParentFragment).IsDisplayingSidePanel()) {
                    columns--;
                }
            }

            return Math.Max (columns, 1);
        }

		public override void OnResume ()
		{
			base.OnResume ();
			if (ViewModel.Items != null) {
				_items.Clear ();
				_items.AddRange (ViewModel.Items.ToList ());
				_adapter.NotifyDataSetChanged ();
			}	
		}

		#region user action handlers
		void header_Click (object sender, EventArgs e)
		{
			if (ViewModel.HeaderImageViewModel.Command != null)
				ViewModel.HeaderImageViewModel.Command.Execute(null);
		}
		
		void footer_Click (object sender, EventArgs e)
		{
			if (ViewModel.FooterImageViewModel.Command != null)
				ViewModel.FooterImageViewModel.Command.Execute(null);
		}	

        private void _listview_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			int position = _hasHeader ? e.Position - 1 : e.Position;
			ViewModel.SelectItemAtIndex.Execute(position);
		}
		#endregion

		#region IViewFor implementation
		public ItemsViewModel ViewModel { get; set; }
		
		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (ItemsViewModel )value; }
		}
		#endregion

		#region SwipeRefreshLayout.IOnRefreshListener implementation
		public void OnRefresh ()
		{
			// A pull-to-refresh asks for a forced reload; the spinner is stopped by the
			// Items.Changed handler in SetupBindings.
			ViewModel.LoadData.Execute(new LoadingViewModelLoadDataOptions() {ForceRefresh = true});
		}
		#endregion


	}
}
