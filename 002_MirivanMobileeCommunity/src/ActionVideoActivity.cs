/*
 * Shows the video action screen and lets it survive recreation. The view model comes from the
 * launching intent on first creation and from the saved bundle afterwards, with
 * OnSaveInstanceState writing it back under BundleViewModel. The fragment and action bar styling
 * are set up only on first creation. Rotation is handled in place: the action bar shows in
 * portrait and hides in landscape.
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
	/// <summary>
	/// Keyboard is not listed here, so a keyboard change recreates the activity and the view model
	/// comes back from the saved bundle.
	/// </summary>
	[Activity(Label = "", 
		Theme = "@style/AppTheme", 
		UiOptions = Android.Content.PM.UiOptions.SplitActionBarWhenNarrow, 
		ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
		       | Android.Content.PM.ConfigChanges.KeyboardHidden
		       | Android.Content.PM.ConfigChanges.ScreenSize
	)]
	public class ActionVideoActivity : BaseActivity, IViewFor<ActionVideoViewModel>
	{
		public const string ExtraViewModel = "viewmodel";
		public const string BundleViewModel = "bundleviewmodel";

        private ActionVideoViewModel _ViewModel;

        public ActionVideoViewModel ViewModel
		{
			get { return _ViewModel; }
			set { _ViewModel = value; }
		}
		
		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (ActionVideoViewModel)value; }
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			if (savedInstanceState == null)
				ViewModel = Intent.GetExtra<ActionVideoViewModel>(ExtraViewModel);
			else
				ViewModel = savedInstanceState.GetExtra<ActionVideoViewModel>(BundleViewModel);
				
            base.OnCreate(savedInstanceState);
			
			if (ShouldReturnAfterBaseCreate())
                return;

			// Sensor orientation lets the device rotate freely, which drives the action bar
			// toggling in OnConfigurationChanged.
			RequestedOrientation = ScreenOrientation.Sensor;
			
			SetContentView(AResource.Layout.ActivitySingleFragment);

			// On recreation the fragment manager restores the earlier fragment, so a new one is
			// added only on first creation.
			if (savedInstanceState == null) {
				var fragmentTransaction = SupportFragmentManager.BeginTransaction();
				fragmentTransaction.Replace(AResource.Id.FragmentContainer, 
					ActionVideoFragment.NewInstance(ViewModel));
				fragmentTransaction.Commit();
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				
				if (ViewModel.CircuitDesignVM != null) {
					SupportActionBar.SetHomeAsUpIndicator(ActionBarIcon.Create(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha,
						_ViewModel.CircuitDesignVM.NavBarTextColor));
					this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());
					var background = new SupportActionBarCircuitBackgroundDrawable(ViewModel.CircuitDesignVM);
					SupportActionBar.SetBackgroundDrawable(background);
				}
			}

		}

		protected override string GetActionBarTitle()
		{
			return "";
		}

		public override void OnConfigurationChanged(
		       Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			
			// Portrait shows the action bar and landscape hides it; any other orientation value
			// leaves it as it is.
			switch (newConfig.Orientation)
			{
				case Android.Content.Res.Orientation.Portrait:
					SupportActionBar.Show();
					break;

				case Android.Content.Res.Orientation.Landscape:
					SupportActionBar.Hide();
					break;
			}		
		}
		
		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Written before base.OnSaveInstanceState, under the key OnCreate reads on recreation.
			outState.PutExtra(BundleViewModel, ViewModel);
			base.OnSaveInstanceState(outState);
		}
		
		public override string ScreenName()
		{
            return ViewModel.AnalyticsTitle;
		}
	}
}
