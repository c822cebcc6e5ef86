/*
 * Shows a home screen made of a vertical services list, a swipeable carousel with a page
 * indicator, and clickable header and footer images, all fed from the HomeViewModel of the hosting
 * activity. OnCreate picks the view model, copies the current services and resolves a services
 * adapter; OnCreateView builds the views, starts the list and images fully transparent and
 * subscribes to carousel and image changes. SetupBindings refills the shared services list on
 * every change and sizes the list, which also fades it in. Observable callbacks touch views only
 * through CVUIThreadDispatcher, and pager touches go to a tap gesture detector.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Runtime;
using System.Reactive.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Util;

using Mirivan.Mobile.Toolkit;

using Android.Support.V7.Widget;
using Android.Support.V4.View;
using Android.Support.V4.App;

using ReactiveUI;

using ActiveRecord.Mobile;
using System.Reactive.Disposables;
using Newtonsoft.Json;
using Java.Interop;
using Android.Views.InputMethods;


namespace Mirivan.Mobile.eCommunity
{
	public class TopServicesListFragment : BaseFragment,IViewFor<HomeViewModel>, View.IOnTouchListener
	{
		/// <summary>
		/// Read only in OnCreate and only when the fallback ServicesAdapter is created, so it must
		/// be set before OnCreate runs to have any effect.
		/// </summary>
		public bool HasBackgroundImage { get; set;}

		RecyclerView _recyclerview;
		BaseServicesAdapter _adapter;
		CustomGridLayoutManager _layoutManager;

		/// <summary>
		/// The same list instance is handed to the adapter, so clearing and refilling it here
		/// changes what the adapter shows once NotifyDataSetChanged is called; its count also
		/// drives the list height.
		/// </summary>
		List<ServiceViewModel> _services;
		/// <summary>
		/// Passed by reference to ItemsCarouselAdapter and refilled in place whenever the carousel
		/// items change.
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

		IDesignViewModel _designVM;

		/// <summary>
		/// The contract travels in the arguments bundle under "contract", so OnCreate can read it
		/// back even when the system re-creates the fragment.
		/// </summary>
		public static TopServicesListFragment NewInstance(string contract)
		{
			var myFragment = new TopServicesListFragment ();

			var args = new Bundle ();
			args.PutString ("contract", contract);

			myFragment.Arguments = args;

			return myFragment;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// The hosting activity must implement IViewFor<GenericAppViewModel>; otherwise the
			// cast yields null and this line throws.
			ViewModel = (Activity as IViewFor<GenericAppViewModel>).ViewModel.HomeViewModel;

			this._services = new List<ServiceViewModel> ();
			this._carouselItems = new List<ProximityElement<ItemViewModel>> ();

			this._contract = Arguments.GetString ("contract");

			_designVM = DI.GetService<IDesignViewModel> ();

			if (ViewModel.ServicesViewModel.Services != null && ViewModel.ServicesViewModel.Services.Count > 0) {
				this._services.AddRange (ViewModel.ServicesViewModel.Services.ToList ());
			}

			// Adapter lookup order: one registered under the contract, then the
			// "servicesbaseadapter" registration, then a new ServicesAdapter.
			this._adapter = DI.GetService<BaseServicesAdapter> (this._contract);
			if (_adapter == null) {
				_adapter = DI.GetService<BaseServicesAdapter> ("servicesbaseadapter");
			}

			if (_adapter == null) {
				this._adapter = new ServicesAdapter (true, - 1);
				this._adapter.HasBackgroundImageAndIsModeList = HasBackgroundImage;
			}

			// Whichever adapter was chosen, it gets the context, inflater, shared services list
			// and selection command here.
			this._adapter.Context = this.Activity;
			this._adapter.Inflater = LayoutInflater.FromContext (this.Activity);
			this._adapter.Services = this._services;
			this._adapter.SelectServiceAtPositionCommand = ViewModel.ServicesViewModel.SelectServiceAtIndexCommand;


			_pagerAdapter = new ItemsCarouselAdapter (ChildFragmentManager, Activity, _carouselItems, ViewModel.CarouselItemsViewModel);

		}

		/// <summary>
		/// Pager heights in dp; the pad value is used when MobileDevice.IsPad, and because the
		/// fields are static and mutable, changing them affects every view created afterwards.
		/// </summary>
		public static class Customize {
			public static int PagerHeightInDp = 180;
			public static int PadPagerHeightInDp = 280;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.fragment_home_mosaic, container, false);

			this._recyclerview = view.FindViewById<RecyclerView> (Resource.Id.recyclerview);
			this._recyclerview.HasFixedSize = true;

			this._layoutManager = new CustomGridLayoutManager (this.Activity, 1);

			this._adapter.LayoutManager = this._layoutManager;
			this._adapter.SetRecyclerView (_recyclerview);

			this._recyclerview.SetLayoutManager (this._layoutManager);
			this._recyclerview.SetAdapter (this._adapter);

			this._headerImageview = view.FindViewById<ImageView> (Resource.Id.header);
			this._footerImageview = view.FindViewById<ImageView> (Resource.Id.footer);

			this._progressBar = view.FindViewById<ProgressBar> (Resource.Id.progress_bar);
			this._carouselProgressBar = view.FindViewById<ProgressBar> (Resource.Id.carousel_progress_bar);

			// A zero-duration animation makes these fully transparent at once; they only fade in
			// when SetRecyclerViewHeight runs, that is after services arrive or after a
			// configuration change.
			this._recyclerview.Animate ().Alpha (0).SetDuration (0).Start ();
			this._footerImageview.Animate ().Alpha (0).SetDuration (0).Start ();
			this._headerImageview.Animate ().Alpha (0).SetDuration (0).Start ();

			this._pager = view.FindViewById<ViewPager> (Resource.Id.pager);
			this._scrollview = view.FindViewById<ScrollView> (Resource.Id.scrollview);

			this._indicator = new PagerIndicator (this.Activity);
			_indicator.SetColors(this._designVM.HomeCarouselBubbleForegroundColor, this._designVM.HomeCarouselBubbleBackgroundColor);
			_indicator.AttachViewPager (_pager);

			_indicator.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			this._indicatorContainer = view.FindViewById<RelativeLayout> (Resource.Id.pager_indicator_container);
			this._indicatorContainer.AddView (_indicator);

			// WhenAnyValue emits the current image first, so the header and footer are filled
			// immediately and again on every later change.
			this.ViewModel.HeaderImageViewModel.WhenAnyValue (vm => vm.Image).Subscribe (image => ImageViewTool.SetImageCVImage(image, _headerImageview));
			this.ViewModel.FooterImageViewModel.WhenAnyValue (vm => vm.Image).Subscribe (image => ImageViewTool.SetImageCVImage(image, _footerImageview));

			_pager.Adapter = _pagerAdapter;
			_pager.SetPageTransformer (true, new ZoomOutPageTransformer ());
			_pager.SetOnTouchListener (this);

			_tapGestureDetector = new GestureDetector (this.Activity, new TapGestureListener (ViewModel, _pager));

			this._headerImageview.Click += _headerImageview_Click;
			this._footerImageview.Click += _footerImageview_Click;

			// The pager stays hidden until a non-null carousel view model is observed below.
			_pager.Visibility = ViewStates.Gone;
			int heightInDp = Customize.PagerHeightInDp;
			if (MobileDevice.IsPad) {
				heightInDp = Customize.PadPagerHeightInDp;
			}
			// Converts dp to pixels for the screen density, e.g. 180 dp at density 2.0 gives 360
			// px, and 280 dp at density 1.5 gives 420 px.
			int heightInPx = (int) TypedValue.ApplyDimension (ComplexUnitType.Dip, heightInDp, this.Resources.DisplayMetrics);
			RelativeLayout.LayoutParams parameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, heightInPx);
			_pager.LayoutParameters = parameters;

			_carouselProgressBar.Visibility = ViewStates.Gone;

			// Fires at once with the current carousel view model; each non-null value adds its own
			// loader and items subscriptions.
			this.RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.CarouselItemsViewModel).Subscribe ((carouselItemsVM) => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {

					if(carouselItemsVM != null) {

						this._pager.Visibility = ViewStates.Visible;
						this._indicatorContainer.Visibility = ViewStates.Visible;

						carouselItemsVM.ShouldNavigateOnItemsDetail = true;

						this.RegisterDisposable(carouselItemsVM.ShowLoaderObs.Subscribe((showLoader) => {
							CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
								if(showLoader) {
									this._carouselProgressBar.Visibility = ViewStates.Visible;
									// Invisible, unlike Gone, keeps the pager's space in the
									// layout while the progress bar shows.
									this._pager.Visibility = ViewStates.Invisible;
									this._indicator.Visibility = ViewStates.Invisible;
								} else {
									this._carouselProgressBar.Visibility = ViewStates.Gone;
									this._pager.Visibility = ViewStates.Visible;
									this._indicator.Visibility = ViewStates.Visible;
								}
							});
						}));

						this.RegisterDisposable(carouselItemsVM.Items.Changed.Subscribe((_) => {
							CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
								// Refills from the view model's current CarouselItemsViewModel,
								// then updates the indicator's page count before notifying the
								// pager adapter.
								this._carouselItems.Clear();
								this._carouselItems.AddRange(ViewModel.CarouselItemsViewModel.Items.ToList());
								this._indicator.PageCount = this._carouselItems.Count;
								this._pagerAdapter.NotifyDataSetChanged();
							});
						}));

					} else {
						this._pager.Visibility = ViewStates.Gone;
						this._indicatorContainer.Visibility = ViewStates.Gone;
					}
				});
			}));

			return view;
		}

		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);

			// Re-setting the adapter and recomputing the height also replays the fade-in
			// animation.
			CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>{
				if(this._adapter != null) {
					this._adapter.NotifyDataSetChanged();
				}
				if(_recyclerview != null) {
					this._recyclerview.SetAdapter(this._adapter);
					this._recyclerview.Invalidate();
					this.SetRecyclerViewHeight();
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

		/// <summary>
		/// The list height is 74 dp per service; e.g. 5 services at density 2.0 give 148 px each,
		/// so 740 px in total. Nested scrolling is switched off so the surrounding ScrollView does
		/// all scrolling while the list is laid out at full height.
		/// </summary>
		private void SetRecyclerViewHeight() {
			int displayWidth = Activity.WindowManager.DefaultDisplay.Width;

			int oneItemHeightInPx = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 74, Resources.DisplayMetrics);
			int itemsHeight = oneItemHeightInPx * _services.Count;

			this._recyclerview.Animate ().Alpha (1).SetDuration (300).Start ();
			this._footerImageview.Animate ().Alpha (1).SetDuration (300).Start ();
			this._headerImageview.Animate ().Alpha (1).SetDuration (300).Start ();

			_recyclerview.NestedScrollingEnabled = false;
			this._recyclerview.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, itemsHeight);

		}

		protected override IEnumerable<IDisposable> SetupBindings ()
		{
			yield return ViewModel.ServicesViewModel.ServicesLoadingViewModel.ShowLoaderObs.Subscribe(showLoader => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>{
					this._progressBar.Visibility = showLoader ? ViewStates.Visible : ViewStates.Gone;
				});
			});

			// StartWith(null) runs the handler once immediately, so the list is filled without
			// waiting for a change event; with no services the height is not set and the list
			// stays transparent.
			yield return ViewModel.ServicesViewModel.Services.Changed.StartWith ((NotifyCollectionChangedEventArgs)null).Subscribe(_ => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>{
					this._services.Clear ();
					this._services.AddRange (ViewModel.ServicesViewModel.Services.ToList ());
					this._adapter.NotifyDataSetChanged ();
					if (this._services.Count > 0) {
						SetRecyclerViewHeight ();
					}
				});
			});

		}

		#region IViewFor implementation

		HomeViewModel _ViewModel;
		public HomeViewModel ViewModel {
			get { 
				return _ViewModel;
			}
			set {
				_ViewModel = value;
			}
		}

		/// <summary>
		/// The untyped setter casts, so assigning anything other than a HomeViewModel throws
		/// InvalidCastException.
		/// </summary>
		object ReactiveUI.IViewFor.ViewModel {
			get {
				return this.ViewModel;
			}
			set {
				this.ViewModel = (HomeViewModel)value;
			}
		}

		#endregion

		/// <summary>
		/// Returning false leaves the event unconsumed, so the ViewPager still handles swipes while
		/// the detector only watches for taps.
		/// </summary>
		public bool OnTouch (View v, MotionEvent e)
		{
			_tapGestureDetector.OnTouchEvent (e);
			return false;
		}
	}
}
