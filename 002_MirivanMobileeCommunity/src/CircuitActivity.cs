/*
 * Hosts one circuit as a tabbed pager whose tabs come from the view model's segments. Setting
 * ViewModel wires a progress dialog to the loading status and waits for the first moment when
 * neither the loader nor the status is showing. Only then does it build the menu, pager, action
 * bar style and preload, start location and area monitoring, and keep the pager and the selected
 * segment in step both ways. OnResume and OnPause restart and stop that monitoring, and
 * CircuitTabsPagerAdapter builds one fragment per segment type.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using System.IO;
using Mirivan.Mobile.Toolkit;
using System.CodeDom;
using Android.Graphics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using ReactiveUI;
using ActiveRecord.Mobile;
using Android.Support.V4.App;
using Android.Support.V4.View;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden, Label="", Theme="@style/AppTheme")]
	public class CircuitActivity : BaseActivity, IViewFor<CircuitViewModel>
	{
		/// <summary>
		/// Static hooks shared by every CircuitActivity instance; AfterOnCreate runs at the end of
		/// OnCreate, and ConfigureActionBar runs after the built-in action bar styling.
		/// </summary>
		public class Customize
		{
			public static Action<CircuitActivity> AfterOnCreate;
			public static Action<Android.Support.V7.App.ActionBar> ConfigureActionBar;
		}

		public const string ExtraViewModel = "viewmodel";

		private Android.Support.V4.View.ViewPager _pager;
		private CircuitTabsPagerAdapter _pagerAdapter;
		private Android.Support.Design.Widget.TabLayout _tabLayout;
		Android.App.ProgressDialog _dialog;
		/// <summary>
		/// Screen width captured once in OnCreate; the activity handles orientation changes itself,
		/// so this value is not refreshed on rotation.
		/// </summary>
		private int _displayWidth;

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ()) {
				return;
			}

			SetContentView (Resource.Layout.activity_circuit);

			// Assigning ViewModel here runs the setter, which sets up the dialog and the
			// ready-state subscription before LoadCircuit starts emitting loading status.
			ViewModel = Intent.GetExtra<CircuitViewModel> (ExtraViewModel);

			_displayWidth = WindowManager.DefaultDisplay.Width;

			ViewModel.LoadCircuit.Execute (null);

			if (Customize.AfterOnCreate != null) {
				Customize.AfterOnCreate (this);
			}
		}

		#region iOS Migration

		protected override string GetActionBarTitle ()
		{
			return "";
		}

		protected override Android.Graphics.Color GetWindowColor ()
		{
			return Android.Graphics.Color.White;
		}

		protected virtual void DidScanStep(StepViewModel stepVM)
		{
			
		}
        
		/// <summary>
		/// Runs only from the circuit-ready callback, once the segments are known, so the adapter's
		/// Count and tab titles come from a loaded circuit.
		/// </summary>
		void SetupPager ()
		{
			_pager = FindViewById<ViewPager> (Resource.Id.pager);
			_tabLayout = FindViewById<Android.Support.Design.Widget.TabLayout> (Resource.Id.tab_layout);

			_tabLayout.TabGravity = Android.Support.Design.Widget.TabLayout.GravityFill;
			// Tablets get fixed tabs that share the width; phones get scrollable tabs so long
			// segment titles are not squeezed.
			_tabLayout.TabMode = Toolkit.Device.IsPad () ? Android.Support.Design.Widget.TabLayout.ModeFixed : Android.Support.Design.Widget.TabLayout.ModeScrollable;

			_pagerAdapter = GetTabsFragmentPagerAdapter ();

			_pager.Adapter = _pagerAdapter;
			// Keeps up to five pages on each side of the current one alive, so switching tabs does
			// not rebuild the map or step fragments.
			_pager.OffscreenPageLimit = 5;
			_tabLayout.SetupWithViewPager(_pager);

			_pager.PageSelected += _pager_PageSelected;

            // View model to pager: when the selected segment changes, its index in Segments
            // becomes the current page, animated, on the UI thread.
            this.RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.SelectedSegmentViewModel).WhereNotNull ().Subscribe(segment =>
			{
				var index = ViewModel.Segments.IndexOf(segment);
			    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
			    {
                    _pager.SetCurrentItem(index, true);
                });
			}));

            // Pushes each new current step into the cached step fragment instead of replacing it;
            // nothing happens until the adapter has created that fragment.
            this.RegisterDisposable(ViewModel.WhenAnyValue (vm => vm.CurrentStepViewModel).WhereNotNull ().Subscribe (currentStepVM =>
			{
				if (_pagerAdapter != null && _pagerAdapter.CurrentStepFragment != null)
				{
                        _pagerAdapter.CurrentStepFragment.ViewModel = currentStepVM;
				}
			}));
		}

		/// <summary>
		/// Pager to view model: a swipe or tab tap selects the segment at the same position, which
		/// closes the loop with the SelectedSegmentViewModel subscription.
		/// </summary>
		void _pager_PageSelected (object sender, ViewPager.PageSelectedEventArgs e)
		{
			ViewModel.SelectSegmentAtIndexCommand.Execute (e.Position);
		}

		protected virtual CircuitTabsPagerAdapter GetTabsFragmentPagerAdapter ()
		{
			return new CircuitTabsPagerAdapter (this.SupportFragmentManager, ViewModel);
		}
       
		void SetupPreload()
		{
			foreach (var d in CVProgressDialog.ShowProgressDialogWithProgressStatus (ViewModel.PreloadViewModel, this, ViewModel.PreloadViewModel.ShowLoaderObs)) {
				RegisterDisposable (d);
			}
		}
        
		void SetupActionBarStyle ()
		{
			var drawable = new SupportActionBarCircuitBackgroundDrawable(ViewModel.CircuitDesignViewModel);
			SupportActionBar.SetBackgroundDrawable(drawable);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha, _ViewModel.CircuitDesignViewModel.NavBarTextColor));

			this.RegisterDisposable (
                ViewModel.WhenAnyValue (vm => vm.CircuitDesignViewModel.NavBarBackgroundColor).Subscribe (
				color =>
			{
	                var tabViewColor = color.ColorWithAlpha(0.3f).ToAndroidColor();
                _tabLayout.SetBackgroundColor(tabViewColor);
			}));

            this.RegisterDisposable(ViewModel.WhenAnyValue (vm => vm.CircuitDesignViewModel.NavBarTextColor).Subscribe (
				color =>
			{
				var actualColor = color.ToAndroidColor();
                var titleIdentifier = Resources.GetIdentifier("action_bar_title", "id", "android");
                if (titleIdentifier > 0)
                {
                    var title = FindViewById<TextView>(titleIdentifier);
                    if (title != null)
                    {
                        title.SetTextColor(actualColor);
                    }
                }
                _tabLayout.SetTextsColors (actualColor);
                _tabLayout.SetSelectedTabIndicatorColor ((int)actualColor);
            }));
            if (Customize.ConfigureActionBar != null)
            {
                Customize.ConfigureActionBar(SupportActionBar);
            }
        }

		protected override void OnResume ()
		{
			base.OnResume ();

			// _ViewModel is still null when OnCreate returned early before assigning it, hence the
			// null checks before starting monitoring.
			if (_ViewModel != null && _ViewModel.StartMonitoringUserLocationCommand != null && _ViewModel.StartMonitoringAreasCommand != null) {
				_ViewModel.StartMonitoringUserLocationCommand.Execute (null);
				_ViewModel.StartMonitoringAreasCommand.Execute (null);
			}
		}

		protected override void OnPause () {
			base.OnPause ();

			if (_ViewModel != null && _ViewModel.StopMonitoringUserLocationCommand != null && _ViewModel.StopMonitoringAreasCommand != null) {
				_ViewModel.StopMonitoringUserLocationCommand.Execute (null);
				_ViewModel.StopMonitoringAreasCommand.Execute (null);
			}
		}

		#endregion

		private Android.Views.IMenu _menu;
		private Android.Views.IMenuItem _flashMenuItem;
		private const int FlashMenuId = 1000;

		/// <summary>
		/// Called by the framework at its own time; SetupMenuIfNeeded builds items only once both
		/// the menu and a view model with a flash image exist, and the ready callback calls it
		/// again for the other order.
		/// </summary>
		public override bool OnCreateOptionsMenu (Android.Views.IMenu menu)
		{
			_menu = menu;
			SetupMenuIfNeeded ();

			return base.OnCreateOptionsMenu (menu);
		}

		/// <summary>
		/// Because orientation changes do not recreate this activity, the steps fragment must
		/// recount its grid columns itself.
		/// </summary>
		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			if (_pagerAdapter != null && _pagerAdapter.CurrentStepsFragment != null) {
				_pagerAdapter.CurrentStepsFragment.RefreshNumberOfColumns ();
			}
		}

		public override bool OnOptionsItemSelected (Android.Views.IMenuItem item)
		{
			var itemId = item.ItemId;

			// Discovery menu buttons use their list index as item id, so any id below the button
			// count maps straight back to a button; with three buttons, id 2 runs
			// MenuButtons[2].Push.
			if (itemId == FlashMenuId) {
				ViewModel.FlashQRCodeCommand.Execute (null);
			} else if (item.ItemId < ViewModel.DiscoveryViewModel.MenuButtons.Count) {
				ViewModel.DiscoveryViewModel.MenuButtons.ElementAt (item.ItemId).Push.Execute (null);
			}

			return base.OnOptionsItemSelected (item);
		}

		CircuitViewModel _ViewModel;

		public CircuitViewModel ViewModel {
			get {
				return _ViewModel;
			}
			set {
				// Assigning the same instance is a no-op; a different one tears down old bindings
				// and stops monitoring on the previous view model first.
				if (value != _ViewModel) {
					TearDownBindings ();

					if (_ViewModel != null) {
						_ViewModel.StopMonitoringUserLocationCommand.Execute (null);
						_ViewModel.StopMonitoringAreasCommand.Execute (null);
					}

					_ViewModel = value;

					// A new dialog is created for every view model change; the two subscriptions
					// below show, hide and label it on the UI thread.
					_dialog = CVProgressDialog.CreateProgressDialog (this);

					RegisterDisposable (_ViewModel.LoadingStatus.ShowLoaderObs.Subscribe (showLoader => {
                        CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                            
                            if (showLoader) {
                                _dialog.Show();
                            }else {
                                _dialog.Dismiss();
                            }
                        });
                    }));

					RegisterDisposable (_ViewModel.LoadingStatus.StatusTextObs.Subscribe (text => {
					    CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>{
							_dialog.SetMessage(text);
                            });
                    }));

					// CombineLatest emits only after both observables have produced a value, and
					// gives true only when the loader and the status are both hidden.
					var circuitIsReady = 
						Observable.CombineLatest (_ViewModel.LoadingStatus.ShowLoaderObs, _ViewModel.LoadingStatus.ShowStatusObs, ( loader, status ) => !loader && !status);

					// This can fire true more than once; only the first true builds the pager,
					// style and preload and adds their subscriptions.
					RegisterDisposable (circuitIsReady.Where(isReady => isReady).Take(1).Subscribe(isReady => {
						if(isReady){
                            CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                                SetupMenuIfNeeded();
                                this.SetStatusColorWithActionBarColor(_ViewModel.CircuitDesignViewModel.NavBarBackgroundColor.ToAndroidColor());

                                RegisterDisposable(_ViewModel.WhenAnyValue(vm => vm.LastScannedStepViewModel).WhereNotNull().Subscribe(scannedStep =>
                                {
                                    DidScanStep(scannedStep);
                                }));
                                _ViewModel.SetupDiscoveryRouteButtonIfNeeded();
                                _ViewModel.SetupAreaAwareServiceIfNeeded();

                                DI.GetService<IAnalyticsClient>(null).SendScreenViewed(_ViewModel.AnalyticsTitle);
                                _ViewModel.StartMonitoringUserLocationCommand.Execute(null);
                                _ViewModel.StartMonitoringAreasCommand.Execute(null);
                                if (_pager != null)
                                {
                                    // Unhooks the page handler of any earlier pager so SetupPager
                                    // does not attach it twice.
                                    _pager.PageSelected -= _pager_PageSelected;
                                }

                                SetupPager();
                                SetupActionBarStyle();
                                SetupPreload();
                                // When segments are added or removed, the adapter is told to
                                // recount and the tabs are rebuilt from the pager.
                                RegisterDisposable(ViewModel.Segments.Changed.Subscribe(_ =>
                                {
                                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                                    {
                                        _pagerAdapter.NotifyDataSetChanged();
                                        _tabLayout.SetupWithViewPager(_pager);
                                    });
                                }));
                            });
                            }
                    }));
				}
			}
		}
			

		protected void SetupMenuIfNeeded ()
		{
			if (_menu != null && ViewModel != null && ViewModel.FlashQRCodeImage != null) {
				var iconsColor = GetIconsColor ();

				// Clearing first lets this run more than once without duplicating the flash item
				// or the discovery buttons.
				_menu.Clear ();

				// Id 1000 sits apart from the discovery buttons, whose ids are their indexes
				// starting at 0.
				_flashMenuItem = _menu.Add (0, FlashMenuId, 0, "flash_qrcode".Translate ());
				_flashMenuItem.SetShowAsAction (Android.Views.ShowAsAction.Always);
				_flashMenuItem.SetIcon (ActionBarIcon.Create (ViewModel.FlashQRCodeImage.ToDrawable (), iconsColor));

				ViewModel.DiscoveryViewModel.MenuButtons.ForEach ((index, m) => {
					var menuItem = _menu.Add (0, index, 0, m.Title);
					menuItem.SetShowAsAction (Android.Views.ShowAsAction.Always);
					if (m.Image != null) {
						menuItem.SetIcon (ActionBarIcon.Create (m.Image.ToDrawable (), iconsColor));
					}
				});
			}
		}

		/// <summary>
		/// Subclasses can override this to tint menu icons differently from the nav bar text.
		/// </summary>
		protected virtual CVColor GetIconsColor ()
		{
			return ViewModel.CircuitDesignViewModel.NavBarTextColor;
		}

		#region IViewFor implementation

		object IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				ViewModel = (CircuitViewModel)value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Builds one fragment per circuit segment by its type; the steps fragment reference is
	/// replaced whenever that page is rebuilt, while the current-step fragment is created once and
	/// reused.
	/// </summary>
	public class CircuitTabsPagerAdapter : Android.Support.V4.App.FragmentStatePagerAdapter
	{
		public CircuitViewModel CircuitVM { get; set; }
		public StepFragment CurrentStepFragment { get; protected set; }
		public CircuitStepsFragment CurrentStepsFragment { get; protected set; }

		public CircuitTabsPagerAdapter (Android.Support.V4.App.FragmentManager fm, CircuitViewModel circuitVM)
			: base (fm)
		{
			CircuitVM = circuitVM;
		}
			

		#region implemented abstract members of PagerAdapter

		public override Android.Support.V4.App.Fragment GetItem (int position)
		{
			Android.Support.V4.App.Fragment f = null;
			switch (CircuitVM.Segments [position].SegmentType) {
			case CircuitSegmentType.Discovery:
				f = CircuitDiscoveryFragment.NewInstance(CircuitVM);
				break;
			case CircuitSegmentType.Steps:
				CurrentStepsFragment = CircuitStepsFragment.NewInstance(CircuitVM.StepsViewModel);
                    f = CurrentStepsFragment;
				break;
			case CircuitSegmentType.Map:
				f = CircuitStepsMapFragment.NewInstance(CircuitVM.StepsMapViewModel);
				break;
			case CircuitSegmentType.CurrentStep:
				// Reused so the CurrentStepViewModel subscription in the activity can update the
				// same fragment instance.
				if (CurrentStepFragment == null) {
					CurrentStepFragment = StepFragment.NewInstance (CircuitVM.CurrentStepViewModel);
				}
				f = CurrentStepFragment;
				break;
			}
		                
			return f;
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted (int position)
		{
                
			return new Java.Lang.String (CircuitVM.Segments [position].SegmentTitle);
		}

		public override int Count {
			get {
				return CircuitVM.Segments.Count;
			}
		}

		#endregion
	}
}
