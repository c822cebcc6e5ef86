/*
 * Shows a list of items together with a map, using an ItemsListAndMapFragment built from the
 * ItemsViewModel passed in the starting intent. The view model also supplies the window colour,
 * the action bar title and the analytics screen name. The public constants are intent extra keys.
 * Of these, this class reads only EXTRA_CONTRACT and ExtraViewModel.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json;
using ReactiveUI;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using System.Reactive.Subjects;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize , UiOptions=UiOptions.SplitActionBarWhenNarrow, Theme="@style/AppTheme")]
	public class Items2Activity : BaseActivity
	{
        public const string EXTRA_CONTRACT = "contract";
		public const string EXTRA_SERVICE_ID = "serviceId";
        public const string EXTRA_ITEMS_IDS = "itemsids";
        public const string EXTRA_ENABLE_MAP = "enableMap";
        public const string EXTRA_LIVE_DATA = "liveData";
        public const string EXTRA_SHOW_MAP_FIRST = "showMapFirst";
        public const string EXTRA_SHOW_REFINE_FIRST = "showRefineFirst";
        public const string EXTRA_ORDER_ITEMS_BY_DISTANCE = "orderItemsByDistance";
		public const string ExtraViewModel = "viewmodel";
		public const string EXTRA_FORCE_REFRESH = "forceRefresh";

		public ItemsViewModel ViewModel { get; set; }
        /// <summary>
        /// Holds the hosted fragment once OnCreate has built it; it stays null when OnCreate
        /// returns early.
        /// </summary>
        public ItemsListAndMapFragment Fragment { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            if (Intent.HasExtra(EXTRA_CONTRACT))
            {
                var contract = Intent.GetStringExtra(EXTRA_CONTRACT);
            }

			// Set before base.OnCreate, so it is available if the base calls GetWindowColor or
			// GetActionBarTitle.
			ViewModel = Intent.GetExtra<ItemsViewModel> (ExtraViewModel);

			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ())
				return;
			
            SetContentView(AResource.Layout.ActivitySingleFragment);

            Fragment = ItemsListAndMapFragment.NewInstance(ViewModel, true);
			var transaction = SupportFragmentManager.BeginTransaction ();
            // Replace removes any fragment already in the container before adding this one.
            transaction.Replace(AResource.Id.FragmentContainer, Fragment);
            transaction.Commit ();
        }

		protected override Android.Graphics.Color GetWindowColor ()
		{
			return ViewModel.BackgroundColor.ToAndroidColor ();
		}

		public override string ScreenName ()
		{
			// The screen name is derived from the title through AnalyticsEvents.
			return AnalyticsEvents.Screens.SummaryWithTitle(ViewModel.Title);
		}

        protected override string GetActionBarTitle()
        {
            return ViewModel.Title;
        }
	}
}
