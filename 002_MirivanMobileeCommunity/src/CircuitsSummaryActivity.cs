/*
 * Switches one container between a circuits list fragment and a map fragment, driven by the view
 * model's ShowList flag. Both fragments are created once in OnCreate and swapped with Replace on
 * each change. A single menu item shows the opposite view's name and icon and, when tapped, hands
 * the map its view model and toggles the flag.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using System.Reactive.Linq;
using ReactiveUI;
using System.Reactive.Disposables;
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, 
		Theme="@style/AppTheme", UiOptions=UiOptions.SplitActionBarWhenNarrow)]
	public class CircuitsSummaryActivity : BaseActivity
	{
		public const string ExtraViewModel = "viewmodel";
		public CircuitsSummaryViewModel ViewModel { get; protected set; }

		const int MENU_ID_SWITCH_MAP_LIST = 0;
		IMenuItem _switchMenuItem;
		/// <summary>
		/// Kept as fields so each toggle reuses the same two fragment instances instead of creating
		/// new ones.
		/// </summary>
		Android.Support.V4.App.Fragment _listFragment, _mapFragment;

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			ViewModel = Intent.GetExtra<CircuitsSummaryViewModel> (ExtraViewModel);

			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ()) {
				return;
			}

			SetContentView (Resource.Layout.activity_singlefragment);
			SupportActionBar.SetHomeButtonEnabled (true);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			_listFragment = CircuitsSummaryFragment.NewInstance (ViewModel);
			_mapFragment = CircuitsMapFragment.NewInstance ();

			SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha, GetActionBarTextColor()));

			// WhenAnyValue emits the current ShowList first, so the first fragment is shown right
			// away and later toggles swap it on the UI thread.
			this.RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowList).Subscribe (showList => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>{
					var showingFragment = showList ? _listFragment : _mapFragment;
					var fragmentTx = this.SupportFragmentManager.BeginTransaction ();
					fragmentTx.Replace (Resource.Id.fragment_container, showingFragment);
					fragmentTx.Commit ();
					// The menu may not exist yet at this point; UpdateSwitchButton does nothing
					// until OnCreateOptionsMenu has stored the item.
					UpdateSwitchButton ();
				});
			}));
		}

		protected override string GetActionBarTitle ()
		{
			return ViewModel.Title;
		}

		protected override Android.Graphics.Color GetWindowColor ()
		{
			return AppDesign.Colors.CircuitsSummaryBackgroundColor.ToAndroidColor();
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			_switchMenuItem = menu.Add (0, MENU_ID_SWITCH_MAP_LIST, 0, "");
			_switchMenuItem.SetShowAsAction (ShowAsAction.Always);		
			UpdateSwitchButton ();

			return base.OnCreateOptionsMenu (menu);
		}

		/// <summary>
		/// The button names the view not currently shown: "map" while the list is visible, "list"
		/// while the map is.
		/// </summary>
		void UpdateSwitchButton ()
		{
			if (_switchMenuItem != null && ViewModel.ShowList) {
				_switchMenuItem.SetTitle ("map".Translate ());
				_switchMenuItem.SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_menu_map));
			}else if (_switchMenuItem != null && ! ViewModel.ShowList) {
				_switchMenuItem.SetTitle ("list".Translate ());
				_switchMenuItem.SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_menu_list));
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			var itemId = item.ItemId;

			if (itemId == MENU_ID_SWITCH_MAP_LIST) {
				(_mapFragment as CircuitsMapFragment).ViewModel  = this.ViewModel.MapViewModel;
				this.ViewModel.ToggleMapList.Execute (null);					
			}

			return base.OnOptionsItemSelected (item);
		}
	}
}
