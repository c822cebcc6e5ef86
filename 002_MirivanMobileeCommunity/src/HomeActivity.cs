/*
 * Builds the home screen: a DrawerLayout with a left-menu RecyclerView of services next to a
 * content frame that holds the home fragment. OnCreate settles on a GenericAppViewModel, sets
 * optional background images and picks the content fragment from a Customize hook or the design's
 * display mode. It then wires the drawer adapter to the menu services and a header image, and adds
 * the fragment last. The local _services list is the adapter's data source; LoadDrawerServices
 * refills it whenever the view model's services change. OnResume restarts a service load unless
 * one is running, and drawer slides animate the arrow icon.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using ReactiveUI;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Graphics.Drawable;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using System.IO;


namespace Mirivan.Mobile.eCommunity
{
	[Activity	(Theme = "@style/AppTheme"	
				,UiOptions = UiOptions.SplitActionBarWhenNarrow)]			
	public class HomeActivity 
		: BaseActivity
		, IViewFor<GenericAppViewModel>
		, IActivatable
		, DrawerLayout.IDrawerListener
    {

        #region constants and customization

        public const string EXTRA_VIEWMODEL = "viewmodel";
        /// <summary>
        /// Static hooks shared by every HomeActivity instance; each one is checked for null before
        /// use, so leaving a hook unset keeps the default behavior.
        /// </summary>
        public static class Customize {
            /// <summary>
            /// When set, the fragment it returns replaces the choice by display mode in OnCreate.
            /// </summary>
            public static Func<HomeActivity,Android.Support.V4.App.Fragment> OnCreateContentFragment = null;
            /// <summary>
            /// Runs at the very end of OnCreate, after the content fragment transaction is
            /// committed.
            /// </summary>
            public static Action<HomeActivity> AfterOnCreate;
            /// <summary>
            /// When set, its color replaces the design's navigation bar text color for the drawer
            /// arrow.
            /// </summary>
            public static Func<HomeActivity,Color> ArrowColor = null;
        }
        #endregion
        #region fields and properties

        /// <summary>
        /// The same list object is handed to _drawerAdapter.Services and is refilled in place by
        /// LoadDrawerServices, so the adapter always sees the current contents.
        /// </summary>
        List<ServiceViewModel> _services;
		DrawerLayout _drawerLayout;
		RecyclerView _drawerRecyclerView;
		FrameLayout _contentLayout;
        ImageView _backgroundImageView;
        ImageView _backgroundMenuImageView;
        ActionBarDrawerToggle _drawerToggle;
        CustomGridLayoutManager _layoutManager;
		BaseServicesAdapter _drawerAdapter;
        bool _hasHeader;
        ImageView _headerView;
		IDesignViewModel _designVM;
        DrawerArrowDrawable _arrowDrawable;
			
	    #endregion

		#region events management & overrides
		protected override void OnCreate (Bundle savedInstanceState)
		{
			// A ViewModel already set through IViewFor is kept; otherwise it comes from the
			// Intent, and as a last resort an empty GenericAppViewModel is built with all-null
			// arguments.
			if (ViewModel == null) {

				ViewModel = Intent.GetExtra<GenericAppViewModel> ( EXTRA_VIEWMODEL);
			}
			if (ViewModel == null) {
                ViewModel = new GenericAppViewModel(null, null, null, null,null, null);
			}
			// The code further down reads ViewModel.MenuViewModel and its ServicesViewModel
			// without null checks.
			base.OnCreate (savedInstanceState);

            if (ShouldReturnAfterBaseCreate ())
                return;

			SetContentView (Resource.Layout.activity_home);

			_designVM = DI.GetService<IDesignViewModel> ();
			_services = new List<ServiceViewModel> ();

			_drawerLayout = FindViewById<DrawerLayout> (Resource.Id.drawer_layout);
			_drawerRecyclerView = FindViewById<RecyclerView> (Resource.Id.left_drawer);
			_contentLayout = FindViewById<FrameLayout> (Resource.Id.content_frame);
			_backgroundImageView = FindViewById<ImageView> ( Resource.Id.background_imageview);
			_backgroundMenuImageView  = FindViewById<ImageView> ( Resource.Id.background_menu_imageview);

			_drawerToggle = new ActionBarDrawerToggle (this,                    /* host Activity */
				_drawerLayout,         /* DrawerLayout object */
				Resource.String.app_name,  /* "open drawer" description */
				Resource.String.app_name  /* "close drawer" description */
			);
            // The arrow color defaults to the design's navigation bar text color;
            // Customize.ArrowColor takes precedence when set.
            Color arrowColor = DI.GetService<IDesignViewModel> ().NavigationBarTextColor.ToAndroidColor ();
            if (HomeActivity.Customize.ArrowColor != null)
            {
                arrowColor = HomeActivity.Customize.ArrowColor(this);
            }
            // The toggle shows this custom arrow as the up indicator instead of its own drawer
            // indicator. The activity registers itself as the drawer listener so that
            // OnDrawerSlide can drive the arrow.
            _arrowDrawable = new DrawerArrowDrawable(this);
            _arrowDrawable.SpinEnabled = true;
            _arrowDrawable.SetColorFilter (arrowColor, PorterDuff.Mode.SrcAtop);
            _drawerToggle.SetHomeAsUpIndicator(_arrowDrawable);
            _drawerToggle.DrawerIndicatorEnabled = false;
			// Set this activity as the DrawerListener
            _drawerLayout.SetDrawerListener (this);
            
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);

            Android.Support.V4.App.Fragment fragment = null;

            bool hasImage = false;
            // File.Exists returns false for a null or missing path, so the background is then
            // simply not set. hasImage records whether a home background was found.
            if(ViewModel != null && ViewModel.HomeViewModel != null && File.Exists(ViewModel.HomeViewModel.BackgroundImagePath))
            {
                ImageViewTool.SetImageFromFile(ViewModel.HomeViewModel.BackgroundImagePath, _backgroundImageView);
                hasImage = true;
            }
            
            if(ViewModel != null && ViewModel.MenuViewModel != null && File.Exists(ViewModel.MenuViewModel.BackgroundImagePath))
            {
                ImageViewTool.SetImageFromFile(ViewModel.MenuViewModel.BackgroundImagePath, _backgroundMenuImageView);
            }

            if (HomeActivity.Customize.OnCreateContentFragment != null)
            {
                fragment = HomeActivity.Customize.OnCreateContentFragment(this);
            } else {
				// Without a hook, HomeServicesDisplayMode picks the fragment; only the Tabs
				// fragment receives ViewModel, while List and Mosaic get null.
				switch(_designVM.HomeServicesDisplayMode)
				{
                case DisplayMode.List : 
                        // Only the list fragment is told whether a home background image was
                        // found.
                        fragment = TopServicesListFragment.NewInstance(null);
                        ((TopServicesListFragment)fragment).HasBackgroundImage = hasImage;
						break;
				case DisplayMode.Mosaic:
						fragment = TopServicesMosaicFragment.NewInstance(null);
						break;
				case DisplayMode.Tabs:
						fragment = HomeTabsFragment.NewInstance(ViewModel);
						break; 		
				}
            }
            
            // Drawer rows use the left-menu service layout; taps go to the menu's
            // SelectServiceAtIndexCommand.
            _drawerAdapter = new ServicesAdapter(false, Resource.Layout.adapter_left_menu_service_element);
            
			_drawerAdapter.Context = this;
			_drawerAdapter.Inflater = LayoutInflater.FromContext (this);
			_drawerAdapter.Services = _services;
            _drawerAdapter.SelectServiceAtPositionCommand = ViewModel.MenuViewModel.ServicesViewModel.SelectServiceAtIndexCommand;

            _drawerRecyclerView.HasFixedSize = true;
			// A span count of 1 gives a one-column grid. The same layout manager is given to both
			// the adapter and the RecyclerView.
			_layoutManager = new CustomGridLayoutManager (this,1);
			_drawerAdapter.LayoutManager = _layoutManager;
			_drawerAdapter.SetRecyclerView (_drawerRecyclerView);
            _drawerRecyclerView.SetLayoutManager (_layoutManager);
			_drawerRecyclerView.SetAdapter(_drawerAdapter);

            // Header for the top of the drawer list. It is hidden while the menu header image is
            // null and shown once an image arrives.
            _headerView = new ImageView(this);
            _headerView.LayoutParameters = new AbsListView.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            _headerView.SetScaleType (ImageView.ScaleType.CenterCrop);
            _headerView.SetAdjustViewBounds (true);
            _headerView.Clickable = false;
            _drawerAdapter.SetHeader (_headerView);

            // Fills the drawer with the services already present before the change subscriptions
            // in SetupBindings begin.
            LoadDrawerServices ();
            RegisterDisposable (ViewModel.MenuViewModel.HeaderImageViewModel.WhenAnyValue (vm => vm.Image)
                .Subscribe (image => 
                    {
                        if(image == null)
                        {
                            _headerView.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            ImageViewTool.SetImageCVImage(image,_headerView);
                            _headerView.Visibility = ViewStates.Visible;
                        }
                    }
               ));
            _hasHeader = true;
			SetupBindings ();

            // The content fragment is added only after the drawer, header and bindings are in
            // place.
            Android.Support.V4.App.FragmentTransaction fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
            fragmentTransaction.Add(Resource.Id.content_frame, fragment);
            fragmentTransaction.Commit();

            if(HomeActivity.Customize.AfterOnCreate != null)
            {
                HomeActivity.Customize.AfterOnCreate(this);
            }

		}


		protected override void OnResume ()
		{
			base.OnResume ();
			if (_drawerAdapter != null) {
                // Reads the first value that IsExecuting yields; a reload starts only when none is
                // running, and the drawer is refreshed either way.
                if (ViewModel.MenuViewModel.ServicesViewModel.ServicesLoadingViewModel.LoadData.IsExecuting.First () == false) {
                    ViewModel.MenuViewModel.ServicesViewModel.ServicesLoadingViewModel.LoadData.Execute (null);
                }
				_drawerAdapter.NotifyDataSetChanged ();
			}
			// Stored stats are sent on every resume, with the device context from the base class.
			StatsBusiness.SendStatsFromDatabase (GetDeviceContext ());
		}

		/// <summary>
		/// Virtual so that subclasses can extend the bindings. Both callbacks touch views, so they
		/// are marshalled through CVUIThreadDispatcher.
		/// </summary>
		protected virtual void SetupBindings() {
			if (ViewModel != null) {

                IDisposable disposable = ViewModel.MenuViewModel.ServicesViewModel.Services.Changed.Subscribe(_ => 
                    CVUIThreadDispatcher.SharedDispatcher.Invoke (()=>LoadDrawerServices ()));
				RegisterDisposable (disposable);

				// The loader flag drives the activity's indeterminate progress indicator.
				disposable = ViewModel.WhenAnyValue (vm => vm.MenuViewModel.ServicesViewModel.ServicesLoadingViewModel.ShowLoader)
					.Subscribe (showLoader => CVUIThreadDispatcher.SharedDispatcher.Invoke (() => SetProgressBarIndeterminateVisibility (showLoader)));
				RegisterDisposable (disposable);
			}

		}

		/// <summary>
		/// Clears the list and refills it from a ToList snapshot of the view model's services; an
		/// empty collection leaves the drawer empty. The adapter is notified in both cases.
		/// </summary>
		private void LoadDrawerServices ()
		{
			_services.Clear ();
            if (ViewModel.MenuViewModel.ServicesViewModel.Services.Count > 0) {
                _services.AddRange (ViewModel.MenuViewModel.ServicesViewModel.Services.ToList());
			}
			_drawerAdapter.NotifyDataSetChanged ();
		}

		protected override void OnPostCreate (Bundle savedInstanceState)
		{
			base.OnPostCreate (savedInstanceState);
			// OnCreate can return early before the toggle is created, so it is checked for null.
			if (_drawerToggle != null)
				{_drawerToggle.SyncState ();}
		}

		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			if (_drawerToggle != null)
                { _drawerToggle.OnConfigurationChanged (newConfig);}
		}


		/// <summary>
		/// Every menu item, including home, toggles the start drawer, and the event is always
		/// reported as handled.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
			
		{
            int gravity = 0x00800000 | 3; // GravityCompat.START;

			if (_drawerLayout.IsDrawerOpen(gravity))
				_drawerLayout.CloseDrawer (gravity);
			
			else
				_drawerLayout.OpenDrawer (gravity);


			return true;
		}


        public override string ScreenName( )
        {
            return "Accueil";
        }

        #endregion
        #region IViewFor
        /// <summary>
        /// Auto-property; if it is set through IViewFor before OnCreate, OnCreate skips the Intent
        /// lookup.
        /// </summary>
        public GenericAppViewModel ViewModel {get; set;}
        object IViewFor.ViewModel { 
            get { return ViewModel; }
            set { ViewModel = (GenericAppViewModel)value; }
        }
        #endregion

		#region implemented abstract members of BaseActivity
		/// <summary>
		/// The title comes from the app settings, not from the view model.
		/// </summary>
		protected override string GetActionBarTitle ()
		{
			return CVAppSettings.Titles.HomeTitle;
		}
		#endregion

        #region DrawerLayout.IDrawerListener implementation

        public void OnDrawerClosed (View drawerView)
        {
        }

        public void OnDrawerOpened (View drawerView)
        {
        }

        public void OnDrawerSlide (View drawerView, float slideOffset)
        {
            // DrawerLayout reports an offset from 0 (closed) to 1 (open), so the arrow animates
            // between its two states as the drawer is dragged.
            _arrowDrawable.Progress = slideOffset;
        }

        public void OnDrawerStateChanged (int newState)
        {
        }
        #endregion

    }
}
