/*
 * Shows forms kept offline: the OfflineFormsViewModel from the starting intent feeds an
 * OfflineFormsFragment and gives the action bar its title.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme="@style/AppTheme")]
	public class OfflineFormsActivity : BaseActivity
	{
		public const string EXTRA_VIEWMODEL = "viewmodel";
		private OfflineFormsViewModel _viewmodel;

		protected override void OnCreate (Bundle bundle)
		{
			// Read before base.OnCreate, so _viewmodel is set before the base class runs.
			_viewmodel = Intent.GetExtra<OfflineFormsViewModel> (EXTRA_VIEWMODEL);
			base.OnCreate (bundle);

			if (ShouldReturnAfterBaseCreate ())
				return;

			SetContentView (AResource.Layout.ActivitySingleFragment);

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			var offlineFormsFragment = OfflineFormsFragment.NewInstance (_viewmodel);
			var transaction = SupportFragmentManager.BeginTransaction ();
			// Add places the fragment without removing one already in the container.
			transaction.Add (AResource.Id.FragmentContainer, offlineFormsFragment);
			transaction.Commit ();
		}

		protected override string GetActionBarTitle ()
		{
			return _viewmodel.Title;
		}
	}
}
