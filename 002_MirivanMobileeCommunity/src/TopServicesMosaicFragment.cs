/*
 * Builds a home screen with a grid of services in a RecyclerView, header and footer images, and a
 * ViewPager carousel of items. Its view model is taken from the hosting activity's
 * GenericAppViewModel, and the grid adapter is resolved through DI by the contract string in the
 * fragment's arguments, then by a generic key, then created as a ServicesMosaicAdapter. The lists
 * _services and _carouselItems are the ones the adapters read; they are refilled in place from the
 * view model collections whenever those change, and each refill is followed by a notify call.
 * Subscription callbacks update views through CVUIThreadDispatcher. The grid gets a fixed height
 * computed from screen width, column count and a ratio, and the grid, header and footer fade in
 * when that height is applied.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Registers itself as the pager's touch listener so touches reach the tap detector while the
	/// pager still handles swipes.
	/// </summary>
	public class TopServicesMosaicFragment : BaseFragment, IViewFor<HomeViewModel>, View.IOnTouchListener
	{
		RecyclerView _recyclerview;
		BaseServicesAdapter _adapter;
		CustomGridLayoutManager _layoutManager;

		/// <summary>
		/// Created once in OnCreate and only cleared and refilled afterwards, so the reference
		/// handed to the adapter stays valid.
		/// </summary>
		List<ServiceViewModel> _services;
		/// <summary>
		/// Same list instance that ItemsCarouselAdapter receives; refilled in place when the
		/// carousel items change.
		/// </summary>
		List<ProximityElement<ItemViewModel>> _carouselItems;

		string _contract;

		ImageView _headerImageview;
		ImageView _footerImageview;

		ViewPager _pager;
		ScrollView _scrollview;
		PagerAdapter _pagerAdapter;
		PagerIndicator _indicator;
		RelativeLayout _indicatorContainer;

		GestureDetector _tapGestureDetector;

		ProgressBar _progressBar;
		ProgressBar _carouselProgressBar;

		public static class Customize
		{
			/// <summary>
			/// Carousel heights in dp, converted to pixels in OnCreateView; the pad value is used
			/// when MobileDevice.IsPad, e.g. 180 dp becomes 360 px at a density of 2.0.
			/// </summary>
			public static int PagerHeightInDp = 180;
			public static int PadPagerHeightInDp = 280;
		}
		IDesignViewModel _designVM;

		public HomeViewModel ViewModel { get; set; }

		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (HomeViewModel)value; }
		}

		public static TopServicesMosaicFragment NewInstance(string contract)
		{
			var fragment = new TopServicesMosaicFragment();
			Bundle args = new Bundle();
			args.PutString("contract", contract);
			fragment.Arguments = args;
			return fragment;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The explicit cast throws InvalidCastException if the activity does not implement
			// IViewFor<GenericAppViewModel>.
			ViewModel = ((IViewFor<GenericAppViewModel>)Activity).ViewModel.HomeViewModel;

			_services = new List<ServiceViewModel>();
			_carouselItems = new List<ProximityElement<ItemViewModel>>();;
			// Reads the value that NewInstance stored in the arguments bundle.
			_contract = Arguments.GetString("contract");

			_designVM = DI.GetService<IDesignViewModel>();

			// Initial copy so the adapter has data before the bindings' first refresh.
			if(ViewModel.ServicesViewModel.Services != null && ViewModel.ServicesViewModel.Services.Count > 0)
			{
				_services.AddRange(ViewModel.ServicesViewModel.Services.ToList());
			}

			// Adapter
			_adapter = DI.GetService<BaseServicesAdapter>(_contract);
			// Resolution order: the contract key, then the generic key, then a
			// ServicesMosaicAdapter created directly.
			if(_adapter == null)
			{
				_adapter = DI.GetService<BaseServicesAdapter>("servicesbaseadapter");
			}
			if (_adapter == null)
			{
				_adapter = new ServicesMosaicAdapter();
			}

			_adapter.Context = Activity;
			_adapter.Inflater = LayoutInflater.FromContext(Activity);
			_adapter.Services = _services;
			_adapter.SelectServiceAtPositionCommand = ViewModel.ServicesViewModel.SelectServiceAtIndexCommand;

			// The carousel adapter uses ChildFragmentManager and reads _carouselItems.
			_pagerAdapter = new ItemsCarouselAdapter(ChildFragmentManager, Activity, _carouselItems, ViewModel.CarouselItemsViewModel);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = inflater.Inflate(Resource.Layout.fragment_home_mosaic, container, false);

			_recyclerview = root.FindViewById<RecyclerView>(Resource.Id.recyclerview);
			_recyclerview.HasFixedSize = true;

			// The same column count drives the row and height arithmetic in SetRecyclerViewHeight.
			_layoutManager = new CustomGridLayoutManager(Activity, _designVM.HomeNumberOfColumns);

			_adapter.LayoutManager = _layoutManager;

			_adapter.SetRecyclerView(_recyclerview);
			_recyclerview.SetLayoutManager(_layoutManager);
			_recyclerview.SetAdapter(_adapter);

			_headerImageview = root.FindViewById<ImageView>(Resource.Id.header);
			_footerImageview = root.FindViewById<ImageView>(Resource.Id.footer);

			_progressBar = root.FindViewById<ProgressBar>(Resource.Id.progress_bar);
			_carouselProgressBar = root.FindViewById<ProgressBar>(Resource.Id.carousel_progress_bar);

			// Mosaic initial state
			_recyclerview.Animate().Alpha(0).SetDuration(0).Start();
			// Zero-duration fades hide these views at once while keeping their layout space;
			// SetRecyclerViewHeight fades them back to 1 over 300 ms.
			_footerImageview.Animate().Alpha(0).SetDuration(0).Start();
			_headerImageview.Animate().Alpha(0).SetDuration(0).Start();

			_pager = root.FindViewById<ViewPager>(Resource.Id.pager);
			_scrollview = root.FindViewById<ScrollView>(Resource.Id.scrollview);

			// Create and configure pager indicator
			_indicator = new PagerIndicator(Activity);
			_indicator.SetColors(_designVM.HomeCarouselBubbleForegroundColor, _designVM.HomeCarouselBubbleBackgroundColor);
			_indicator.AttachViewPager(_pager);
			_indicator.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);

			_indicatorContainer = root.FindViewById<RelativeLayout>(Resource.Id.pager_indicator_container);
			_indicatorContainer.AddView(_indicator);

			// Header image
			ViewModel.HeaderImageViewModel.WhenAnyValue(vm => vm.Image)
				.Subscribe(image => {
					// WhenAnyValue also emits the current image right away, so the header is
					// filled on subscription and again on every change.
					ImageViewTool.SetImageCVImage(image, _headerImageview, null);
				});
			ViewModel.FooterImageViewModel.WhenAnyValue(vm => vm.Image)
				.Subscribe(image => {
					ImageViewTool.SetImageCVImage(image, _footerImageview, null);
				});

			_pager.Adapter = _pagerAdapter;
			_pager.SetPageTransformer(true, new ZoomOutPageTransformer());
			// OnTouch returns false, so the pager still receives the event after the tap detector
			// has seen it.
			_pager.SetOnTouchListener(this);

			_tapGestureDetector = new GestureDetector(Activity, new TapGestureListener(ViewModel, _pager));

			_headerImageview.Click += _headerImageview_Click;
			_footerImageview.Click += _footerImageview_Click;

			// Hidden until the carousel view model is known to be non-null.
			_pager.Visibility = ViewStates.Gone;

			var height = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, MobileDevice.IsPad ? Customize.PadPagerHeightInDp : Customize.PagerHeightInDp, Resources.DisplayMetrics);
			var layout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
			_pager.LayoutParameters = layout;

			_carouselProgressBar.Visibility = ViewStates.Gone;

			// A non-null carousel view model shows the pager and subscribes to its loader and
			// items; null hides the pager and its indicator. Each non-null value registers two
			// more subscriptions.
			RegisterDisposable (ViewModel.WhenAnyValue(vm => vm.CarouselItemsViewModel).Subscribe((CarouselItemsViewModel carouselItemsVM) => 
				{
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						if(carouselItemsVM != null)
						{
							_pager.Visibility = ViewStates.Visible;
							_indicatorContainer.Visibility = ViewStates.Visible;

							carouselItemsVM.ShouldNavigateOnItemsDetail = true;

							// Setup loader
							RegisterDisposable(carouselItemsVM.ShowLoaderObs.Subscribe(showLoader => {
								CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
									if (showLoader)
									{
										_carouselProgressBar.Visibility = ViewStates.Visible;
										// Invisible rather than Gone keeps the pager's space in
										// the layout while the progress bar is shown.
										_pager.Visibility = ViewStates.Invisible;
										_indicator.Visibility = ViewStates.Invisible;
									} 
									else 
									{
										_carouselProgressBar.Visibility = ViewStates.Gone;
										_pager.Visibility = ViewStates.Visible;
										_indicator.Visibility = ViewStates.Visible;
									}
								});
							}));

							// Setup items pager
							RegisterDisposable(carouselItemsVM.Items.Changed.Subscribe (_ => {
								CVUIThreadDispatcher.SharedDispatcher.Invoke(() => 
								{
									_carouselItems.Clear();
									// Copies from ViewModel.CarouselItemsViewModel as it is now,
									// not from the captured carouselItemsVM.
									_carouselItems.AddRange(ViewModel.CarouselItemsViewModel.Items.ToList());

									// The indicator's page count is kept equal to the list size
									// before the adapter is notified.
									_indicator.PageCount = _carouselItems.Count;
									_pagerAdapter.NotifyDataSetChanged();
								});
							}));
						}
						else
						{
							_pager.Visibility = ViewStates.Gone;
							_indicatorContainer.Visibility = ViewStates.Gone;
						}
					});
				})
			);

			return root;
		}

		/// <summary>
		/// A configuration change can change the screen width, so the adapter is set again and the
		/// grid height recomputed.
		/// </summary>
		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
			{
				if (_adapter != null)
				{
					_adapter.NotifyDataSetChanged();
				}

				if (_recyclerview != null)
				{
					_recyclerview.SetAdapter(_adapter);
					_recyclerview.Invalidate();

					// Setup mosaic layout
					SetRecyclerViewHeight();
				}
			});
		}

		void _footerImageview_Click (object sender, EventArgs e)
		{
			ViewModel.FooterImageViewModel.Command.Execute (null);
		}

		void _headerImageview_Click (object sender, EventArgs e)
		{
			ViewModel.HeaderImageViewModel.Command.Execute (null);
		}

		void SetRecyclerViewHeight()
		{
			int width = Activity.WindowManager.DefaultDisplay.Width;
			// The ratio is a percentage of the cell width; zero or below falls back to 100, which
			// gives square cells.
			double ratio = _designVM.HomeMosaicRatio > 0f ? _designVM.HomeMosaicRatio : 100f;

			// Width is divided by columns first, in integers: 1080 px with 3 columns and ratio 75
			// gives 360 × 0.75 = 270 px.
			int cellHeight = (int)((width / _designVM.HomeNumberOfColumns) * (ratio / (float)100));
			// Rounds rows up: 7 services in 3 columns gives 6 / 3 + 1 = 3 rows, so height 810 px.
			// With no services, C# truncates -1 / 3 to 0, so one row is still counted.
			int numberOfLine = (_services.Count-1) / _designVM.HomeNumberOfColumns + 1;

			int height = cellHeight * numberOfLine;

			_recyclerview.Animate().Alpha(1).SetDuration(300).Start();
			_footerImageview.Animate().Alpha(1).SetDuration(300).Start();
			_headerImageview.Animate().Alpha(1).SetDuration(300).Start();

			_recyclerview.NestedScrollingEnabled = false;
			_recyclerview.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
		}

		/// <summary>
		/// Lazy sequence: each subscription is made only when the caller enumerates to its yield.
		/// </summary>
		protected override IEnumerable<IDisposable> SetupBindings ()
		{
			// Setup loader
			yield return ViewModel.ServicesViewModel.ServicesLoadingViewModel.ShowLoaderObs.Subscribe(showLoader =>
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => _progressBar.Visibility = showLoader ? ViewStates.Visible : Android.Views.ViewStates.Gone);
			});

			// Setup adapter data
			yield return ViewModel.ServicesViewModel.Services.Changed.StartWith((NotifyCollectionChangedEventArgs)null).Subscribe(_ =>
			{
				// StartWith(null) makes this refresh run once immediately, before any real
				// collection change arrives.
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => 
					{
						_services.Clear();
						_services.AddRange (ViewModel.ServicesViewModel.Services.ToList ());
						_adapter.NotifyDataSetChanged ();

						// The height is set only when there are services; with none, the grid
						// stays transparent.
						if (_services.Count > 0)
						{
							// Setup mosaic
							SetRecyclerViewHeight();
						}
					});
			});

		}

		#region IOnTouchListener implementation
		/// <summary>
		/// Returns false so the touch is not consumed and the pager keeps scrolling.
		/// </summary>
		public bool OnTouch(View v, MotionEvent e)
		{
			_tapGestureDetector.OnTouchEvent(e);
			return false;
		}
		#endregion
	}

	/// <summary>
	/// Turns a single tap on the carousel into selection of the pager's current page.
	/// </summary>
	public class TapGestureListener : GestureDetector.SimpleOnGestureListener
	{
		HomeViewModel _vm;
		ViewPager _pager;

		public TapGestureListener (HomeViewModel viewmodel, ViewPager pager)
		{
			_vm = viewmodel;
			_pager = pager;
		}

		public override bool OnSingleTapUp (MotionEvent e)
		{
			// Passes the pager's current page index as the parameter of SelectItemAtIndex.
			_vm.CarouselItemsViewModel.SelectItemAtIndex.Execute (_pager.CurrentItem);

			return base.OnSingleTapUp (e);
		}
	}

}
