/*
 * Shows one page of a form entry: the FormEntryPageViewModel from the starting intent feeds a
 * FormEntryPageFragment and gives the action bar its title.
 */
using Android.Content.PM;
using Android.OS;
using Android.App;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme="@style/AppTheme")]
	public class FormEntryPageActivity : BaseActivity
	{
		public const string EXTRA_VIEWMODEL = "viewmodel";
		private FormEntryPageViewModel _vm;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Read before base.OnCreate, so _vm is set before the base class runs.
			_vm = Intent.GetExtra<FormEntryPageViewModel> (EXTRA_VIEWMODEL);
			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate())
				return;

			SetContentView (AResource.Layout.ActivitySingleFragment);

			// The action bar may be absent, so it is configured only when present; the back arrow
			// is tinted with the action bar text colour.
			if (SupportActionBar != null) {
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha, GetActionBarTextColor()));
			}

			var entryPageFragment = FormEntryPageFragment.NewInstance (_vm);
			var transaction = SupportFragmentManager.BeginTransaction ();
			// Add places the fragment without removing one already in the container.
			transaction.Add (AResource.Id.FragmentContainer, entryPageFragment);
			transaction.Commit ();
		}

		protected override string GetActionBarTitle ()
		{
			return _vm.Title;
		}
	}
}
