/*
 * Shows the favourites screen for a FavouritesViewModel passed in the starting intent. It hosts a
 * FavouritesFragment and takes the window colour and titles from that view model. The view model
 * is also exposed through ReactiveUI's IViewFor.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using ReactiveUI;
using Newtonsoft.Json;
using static Mirivan.Mobile.eCommunity.EnDurResources;
using i18nNet;
using Android.Graphics;
using Android.Preferences;
using Android.Support.V4.App;
using Android.Content;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize,  UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme="@style/AppTheme")]
	public class FavouritesActivity : BaseActivity, IViewFor<FavouritesViewModel>
	{
        public const string ExtraViewModel = "viewmodel";

		private FavouritesViewModel _ViewModel;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Read before base.OnCreate, so the view model is already set if the base calls the
			// overrides below that use it.
			ViewModel = Intent.GetExtra<FavouritesViewModel> (ExtraViewModel);

			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ())
				return;

			SetContentView (AResource.Layout.ActivitySingleFragment);

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			var favouritesFragment = FavouritesFragment.NewInstance ();
			var transaction = SupportFragmentManager.BeginTransaction ();
			transaction.Replace (AResource.Id.FragmentContainer, favouritesFragment);

			transaction.Commit ();
		}

		protected override Android.Graphics.Color GetWindowColor ()
		{
			return ViewModel.BackgroundColor.ToAndroidColor ();
		}

		public override string ScreenName ()
		{
			// The analytics screen name uses the translated title, while the action bar shows
			// Title unchanged.
			return ViewModel.Title.Translate();
		}

		protected override string GetActionBarTitle ()
		{
			return ViewModel.Title;
		}

		public FavouritesViewModel ViewModel {
			get {
				return _ViewModel;
			}
			set {
				_ViewModel = value;
			}
		}

		object IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				// A value that is not a FavouritesViewModel raises InvalidCastException.
				ViewModel = (FavouritesViewModel)value;
			}
		}
	}
}
