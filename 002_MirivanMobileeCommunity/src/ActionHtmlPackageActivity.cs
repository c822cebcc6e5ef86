/*
 * Opens the HTML package action screen from a view model carried in the launching intent. It shows
 * that view model through a single fragment in the shared layout and themes the action bar from
 * its design data when present. Unlike the sibling screens, it also picks the screen orientation
 * from the action's rotate flags, and that choice reads the view model, so it throws if the view
 * model is null.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	[Activity(Label = "", 
		Theme = "@style/AppTheme", 
		UiOptions = Android.Content.PM.UiOptions.SplitActionBarWhenNarrow, 
		ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
		       | Android.Content.PM.ConfigChanges.Keyboard
		       | Android.Content.PM.ConfigChanges.KeyboardHidden
		       | Android.Content.PM.ConfigChanges.ScreenSize
	)]
	public class ActionHtmlPackageActivity : BaseActivity
	{
		public const string ExtraViewModel = "viewmodel";

        public ActionHtmlPackageViewModel ViewModel { get; set; } 

		protected override void OnCreate(Bundle savedInstanceState)
		{
            // Assigned before base.OnCreate, so the view model already holds the intent's value
            // while the base class sets up.
            ViewModel = Intent.GetExtra<ActionHtmlPackageViewModel>(ExtraViewModel);
            
            base.OnCreate(savedInstanceState);
			
            if (ShouldReturnAfterBaseCreate())
                return;
			
			SetContentView(AResource.Layout.ActivitySingleFragment);
			var fragmentTransaction = SupportFragmentManager.BeginTransaction();
			fragmentTransaction.Replace(AResource.Id.FragmentContainer, ActionHtmlPackageFragment.NewInstance(ViewModel));
			fragmentTransaction.Commit();
			
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			if (ViewModel.CircuitDesignVM != null) {
                SupportActionBar.SetHomeAsUpIndicator(ActionBarIcon.Create(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha,
                    ViewModel.CircuitDesignVM.NavBarTextColor));
				this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());
				var background = new SupportActionBarCircuitBackgroundDrawable(ViewModel.CircuitDesignVM);
				SupportActionBar.SetBackgroundDrawable(background);
			}
 
		}

		/// <summary>
		/// Tablets keep the base orientation; phones use the action's flags. Both flags set gives
		/// Unspecified, so the system rotates freely; only landscape set locks Landscape; every
		/// other case, including neither flag set, locks Portrait.
		/// </summary>
		protected override ScreenOrientation GetRequestedOrientation()
		{
			
			if (Toolkit.Device.IsPad())
				return base.GetRequestedOrientation();
			
			var portrait = ViewModel.Action.RotatePortrait;
			var landscape = ViewModel.Action.RotateLandscape;

			// Example: RotatePortrait true and RotateLandscape false fails both checks and falls
			// through to Portrait.
			if (portrait && landscape)
				return ScreenOrientation.Unspecified;

			if (landscape)
				return ScreenOrientation.Landscape;

			return ScreenOrientation.Portrait;
		}

		protected override string GetActionBarTitle()
		{
			return "";
		}

		public override string ScreenName()
		{
            return ViewModel.AnalyticsTitle;
		}
	}
}
