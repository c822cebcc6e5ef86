/*
 * Shows one encyclopedia folder in a single fragment, with the action bar background and back icon
 * taken from the folder's circuit design.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using ReactiveUI;
using Android.Support.V7.App;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme="@style/AppTheme",
		UiOptions = UiOptions.SplitActionBarWhenNarrow)]
	public class EncyclopediaActivity : BaseActivity
	{
		public const string EXTRA_VIEWMODEL = "viewmodel";
		EncyclopediaFolderViewModel _viewmodel;

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ()) {
				return;
			}

			SetContentView (AResource.Layout.ActivitySingleFragment);

			_viewmodel = Intent.GetExtra <EncyclopediaFolderViewModel> (EXTRA_VIEWMODEL);

			var drawable = new SupportActionBarCircuitBackgroundDrawable(_viewmodel.CircuitDesignViewModel);
			SupportActionBar.SetBackgroundDrawable(drawable);

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha, _viewmodel.CircuitDesignViewModel.NavBarTextColor));

			// Created on every OnCreate but only used on first creation; a restored activity keeps
			// the fragment the framework recreated.
			var fragment = EncyclopediaFragment.NewInstance (_viewmodel);

			if (savedInstanceState == null) {
				var tx = SupportFragmentManager.BeginTransaction ();
				// Add is used here rather than Replace; a restored activity already has its
				// fragment, so the transaction runs only on first creation.
				tx.Add (AResource.Id.FragmentContainer, fragment);
				tx.Commit ();
			}
		}
	}
}
