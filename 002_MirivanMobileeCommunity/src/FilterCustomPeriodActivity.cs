/*
 * Shows the custom-period filter screen for a FilterInfoCustomPeriodViewModel passed in the
 * starting intent, hosting a FilterCustomPeriodFragment built from it. The up button is drawn with
 * an accept icon and only finishes the activity. The view model's Title is the action bar title.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;

using Android.Preferences;
using Android.Support.V4.App;
using Android.Views;
using Android.Support.V7.Widget;
using ReactiveUI;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Graphics;
using i18nNet;
using static Mirivan.Mobile.eCommunity.EnDurResources;
using Android.Graphics.Drawables.Shapes;
using System.Reactive;
using Android.Gms.Analytics;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, Theme="@style/AppTheme")]
	public class FilterCustomPeriodActivity : BaseActivity
	{
		public const string ExtraViewModel = "viewmodel";
        public FilterInfoCustomPeriodViewModel ViewModel { get; protected set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate, so it is already present if the base calls
            // GetActionBarTitle.
            ViewModel = Intent.GetExtra<FilterInfoCustomPeriodViewModel>(ExtraViewModel);

           base.OnCreate(savedInstanceState);

            if (ShouldReturnAfterBaseCreate())
                return;
            SetContentView(AResource.Layout.ActivitySingleFragment);
            
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			// Replaces the up arrow with the accept icon; no tint colour is passed.
			SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.ic_action_accept, null));
            var customPeriodFragment = FilterCustomPeriodFragment.NewInstance(ViewModel);
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Replace(AResource.Id.FragmentContainer, customPeriodFragment);

            transaction.Commit();
        }

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case global::Android.Resource.Id.Home:
				// Home closes the activity; any other item goes to the base handler.
				Finish ();
				return true;
			}

			return base.OnOptionsItemSelected (item);
		}
			

		/// <summary>
		/// Overrides the base default so this screen asks for no window colour change.
		/// </summary>
		protected override bool ShouldChangeWindowColor ()
		{
			return false;
		}

		protected override string GetActionBarTitle ()
		{
			return ViewModel.Title;
		}
	}
}
