/*
 * Shows the home screen's services as swipeable pages under a tab strip coloured from the design
 * view model. OnCreate builds the adapter and subscribes to changes in the services collection.
 * OnCreateView inflates the layout, styles the tabs, attaches the adapter and ties the progress
 * bar to the loading flag. Each services change refreshes the adapter, rebinds the tabs, installs
 * a selection listener that can trigger a first data load, and sets tab icons. The adapter records
 * every fragment it creates by position so the selection logic can reach the page behind a tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

using Android.Graphics.Drawables;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Text;
using AWidget = Android.Support.Design.Widget;
using AFragment = Android.Support.V4.App.Fragment;
using AResources = Android.Content.Res;
using AViews = Android.Views;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public class HomeTabsFragment : BaseFragment
	{
		private AWidget.TabLayout _tabLayout;
		private ViewPager _pager;
		private ProgressBar _progressbar;

		private HomeTabsAdapter _adapter;

		/// <summary>
		/// Resolved in OnCreate and read again in OnCreateView, which the fragment lifecycle runs
		/// later, so the colours are already available there.
		/// </summary>
		private IDesignViewModel _designVM;

		public GenericAppViewModel ViewModel { get; set; }

		public static HomeTabsFragment NewInstance(GenericAppViewModel vm) {
			return new HomeTabsFragment{ ViewModel = vm };
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			_designVM = DI.GetService<IDesignViewModel> ();

			// The adapter is created here, before OnCreateView assigns it to the pager, and keeps
			// the live services sequence rather than a copy of its items.
			_adapter = new HomeTabsAdapter (ChildFragmentManager, ViewModel.HomeViewModel.ServicesViewModel.Services, _designVM.NavigationBarTextColor);
			RegisterDisposable(ViewModel.HomeViewModel.ServicesViewModel.Services.Changed.Subscribe(_ => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_adapter.NotifyDataSetChanged ();

					// Rebinding after NotifyDataSetChanged rebuilds the tabs from the adapter's
					// new count and titles.
					_tabLayout.SetupWithViewPager (_pager);
					Action<AWidget.TabLayout.Tab> onTabSelected = (AWidget.TabLayout.Tab tab) => {
						var shouldDoDefaultAction = true;
						// A registered hook runs first, and returning false suppresses the default
						// lazy load below.
						if (Customize.OnTabSelected != null) shouldDoDefaultAction = Customize.OnTabSelected(_tabLayout, tab, ViewModel);
						if (_adapter != null && shouldDoDefaultAction && _adapter.FragmentsAtPosition.ContainsKey(tab.Position)) {
							var fragment = _adapter.FragmentsAtPosition[tab.Position];
							if (fragment is ItemsListAndMapFragment) {
								var listFragment = fragment as ItemsListAndMapFragment;
								var vm = listFragment.ViewModel;
								if (vm != null) {
									// Loads only when the list is null or empty; for example,
									// selecting tab 2 whose fragment is a list page with 0 items
									// runs LoadData, while one with 12 items is left alone.
									if (vm.Items == null || vm.Items.Count == 0) listFragment.ViewModel.LoadData.Execute(null);
								}
							}
						} 
					};
					_tabLayout.SetOnTabSelectedListener(new TabSelectionChangedListener(_pager, onTabSelected));
					// The pager's tab is already selected by SetupWithViewPager, before this listener.
					if (_tabLayout.SelectedTabPosition >= 0) onTabSelected(_tabLayout.GetTabAt(_tabLayout.SelectedTabPosition));

					// Tab i and service i line up because the adapter's count and titles come from
					// the same services sequence; services without a thumbnail image get no icon.
					for (var index = 0; index < _tabLayout.TabCount; index++) {
						var tab = _tabLayout.GetTabAt (index);
						var service = ViewModel.HomeViewModel.ServicesViewModel.Services.ElementAt (index);
						if (service.ThumbnailVM != null && service.ThumbnailVM.Image != null) {
							var drawable = service.ThumbnailVM.Image.ToDrawable ();
							tab.SetIcon (drawable);
						}
					}
				});


			}));
		}

		public override AViews.View OnCreateView(AViews.LayoutInflater inflater, AViews.ViewGroup container, Bundle savedInstanceState) {
			var view = inflater.Inflate(Resource.Layout.fragment_home_tabs, container, false);

			_tabLayout = view.FindViewById<AWidget.TabLayout>(Resource.Id.tab_layout);
			_pager = view.FindViewById<ViewPager>(Resource.Id.pager);
			_progressbar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);

			_tabLayout.TabGravity = AWidget.TabLayout.GravityFill;
			// Tablets keep all tabs fixed across the width, and other devices let the strip
			// scroll.
			_tabLayout.TabMode = Mirivan.Mobile.Toolkit.Device.IsPad () ? AWidget.TabLayout.ModeFixed :  AWidget.TabLayout.ModeScrollable;
			var textColor = _designVM.NavigationBarTextColor.ToAndroidColor ();
			var backgroundColor = _designVM.NavigationBarBackgroundColor.ToAndroidColor ();
			_tabLayout.SetTabTextColors (textColor, textColor);
			_tabLayout.SetBackgroundColor (backgroundColor);
			_tabLayout.SetSelectedTabIndicatorColor (textColor);


			_pager.Adapter = _adapter;
			// Keeps up to five pages on each side of the current one, so neighbouring fragments
			// are created ahead of time and recorded in FragmentsAtPosition.
			_pager.OffscreenPageLimit = 5;
			_tabLayout.SetupWithViewPager(_pager);

			RegisterDisposable(ViewModel.HomeViewModel.ServicesViewModel.ServicesLoadingViewModel.ShowLoaderObs.Subscribe(showLoader => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_progressbar.Visibility = showLoader ? ViewStates.Visible : ViewStates.Gone;
				});
			}));

			return view;
		}

		/// <summary>
		/// Lets outside code plug in tab selection behaviour; the delegate gets the tab layout, the
		/// selected tab and the app view model, and returns whether the default action should still
		/// run.
		/// </summary>
		public static class Customize {
			public static Func<Android.Support.Design.Widget.TabLayout, Android.Support.Design.Widget.TabLayout.Tab, GenericAppViewModel, bool> OnTabSelected;
		}
	}
	
	/// <summary>
	/// Keeps the pager-syncing behaviour of the base listener and also calls a supplied callback
	/// after each tab selection.
	/// </summary>
	public class TabSelectionChangedListener : Android.Support.Design.Widget.TabLayout.ViewPagerOnTabSelectedListener {
		private Action<Android.Support.Design.Widget.TabLayout.Tab> _onTabSelected;

		public TabSelectionChangedListener(Android.Support.V4.View.ViewPager viewPager, Action<Android.Support.Design.Widget.TabLayout.Tab> onTabSelected) : base (viewPager) {
			_onTabSelected = onTabSelected;
		}


		#region implemented abstract members of ViewPagerOnTabSelectedListener

		public override void OnTabReselected (Android.Support.Design.Widget.TabLayout.Tab tab)
		{
			base.OnTabReselected(tab);
		}

		public override void OnTabSelected (Android.Support.Design.Widget.TabLayout.Tab tab)
		{
			// The base call moves the pager first, so the callback sees the page that matches the
			// selected tab.
			base.OnTabSelected(tab);

			if (_onTabSelected != null) _onTabSelected(tab);
		}

		public override void OnTabUnselected (Android.Support.Design.Widget.TabLayout.Tab tab)
		{
			base.OnTabUnselected (tab);
		}

		#endregion
	}

	/// <summary>
	/// Turns each service into a page whose fragment comes from the router, and records created
	/// fragments by position.
	/// </summary>
	public class HomeTabsAdapter : FragmentStatePagerAdapter {
		public Dictionary<int, Android.Support.V4.App.Fragment> FragmentsAtPosition { get; set;}
		private IEnumerable<ServiceViewModel> _services;
		private Router _router;
		private Mirivan.Mobile.Toolkit.CVColor _titleColor;

		public HomeTabsAdapter(Android.Support.V4.App.FragmentManager fm, IEnumerable<ServiceViewModel> services, Mirivan.Mobile.Toolkit.CVColor titleColor) : base(fm) {
			_services = services;
			_router = DI.GetService<Router> ();
			_titleColor = titleColor;
			FragmentsAtPosition = new Dictionary<int, AFragment> ();
		}

		#region implemented abstract members of FragmentStatePagerAdapter

		public override ICharSequence GetPageTitleFormatted (int position)
		{
			// A leading space is added and the whole text, space included, is spanned: "News"
			// becomes " News" with the span covering 0 to 5, drawn in the default bold font and
			// the title colour.
			var title = " " + _services.ElementAt (position).Title;
			var ss = new SpannableString (title);
			var typeface = new CustomTypefaceSpan ("CustomFont", AResource.Fonts.DefaultFontBold, _titleColor);
			ss.SetSpan (typeface, 0, title.Length, 0);
			return ss;
		}

		public override Android.Support.V4.App.Fragment GetItem (int position)
		{
			Android.Support.V4.App.Fragment fragment = null;
			var service = _services.ElementAt (position);
			fragment = _router.GetFragmentForService (service.GetService ());
			// Any older entry for the same position is replaced, so the dictionary holds the most
			// recently created fragment for each page.
			if (FragmentsAtPosition.ContainsKey (position)) {
				FragmentsAtPosition.Remove (position);
			}
			FragmentsAtPosition.Add(position, fragment);
			return fragment;
		}

		public override int Count {
			get {
				// Counts the live sequence on every call, so the page count follows changes to the
				// services collection.
				return _services.Count ();
			}
		}

		#endregion
	}
}
