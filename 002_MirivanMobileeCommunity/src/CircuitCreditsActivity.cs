/*
 * Shows a circuit's credits in a single padded fragment, with an action bar coloured and iconed
 * from the circuit design taken from the intent's view model.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using ReactiveUI;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Label = "", Theme="@style/AppTheme",
		UiOptions=UiOptions.SplitActionBarWhenNarrow)]
	public class CircuitCreditsActivity : BaseActivity, IViewFor<CircuitCreditsViewModel>
	{
		public const string ExtraViewModel = "viewmodel";

		CircuitCreditsViewModel _ViewModel;

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			// Read before base.OnCreate, so GetActionBarTitle and ScreenName already have a view
			// model if the base class calls them while creating.
			ViewModel = Intent.GetExtra<CircuitCreditsViewModel> (ExtraViewModel);

			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ()) {
				return;
			}

			SetContentView (AResource.Layout.ActivitySingleFragment);

			var container = this.FindViewById (AResource.Id.FragmentContainer);
			// Converts 18 dp to pixels for the current screen; at density 2.0 this gives 36 px of
			// padding on each side.
			var padding = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 18, Resources.DisplayMetrics);
			container.SetPadding (padding, padding, padding, padding);

			var tx = SupportFragmentManager.BeginTransaction ();
			// Replace is used on every creation, so a recreated activity swaps in a fresh credits
			// fragment rather than keeping the restored one.
			tx.Replace (AResource.Id.FragmentContainer, new CircuitCreditsFragment () { });
			tx.Commit ();

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());
			SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha,ViewModel.CircuitDesignVM.NavBarTextColor));

			// The action bar background is drawn from the circuit design, matching the status bar
			// colour set just above.
			var drawable = new SupportActionBarCircuitBackgroundDrawable (ViewModel.CircuitDesignVM);
			SupportActionBar.SetBackgroundDrawable (drawable);
		}

		protected override Android.Graphics.Color GetWindowColor ()
		{
			return Android.Graphics.Color.White;
		}

		protected override string GetActionBarTitle ()
		{
			return ViewModel.Title;
		}

		public override string ScreenName ()
		{
			return ViewModel.AnalyticsTitle;
		}

		public CircuitCreditsViewModel ViewModel {
			get {
				return _ViewModel;
			}
			set {
				_ViewModel = value;
			}
		}

		#region IViewFor implementation

		object IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				ViewModel = (CircuitCreditsViewModel)value;
			}
		}

		#endregion
	}
}
