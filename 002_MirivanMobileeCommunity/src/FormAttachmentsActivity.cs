/*
 * Shows a form's attachments: the FormAttachmentsViewModel from the starting intent feeds a
 * FormAttachmentsFragment and supplies the action bar title.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme="@style/AppTheme")]
	public class FormAttachmentsActivity : BaseActivity
	{
		public const string EXTRA_VIEWMODEL = "viewmodel";
		private FormAttachmentsViewModel _vm;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Read before base.OnCreate, so _vm is set before the base class runs.
			_vm = Intent.GetExtra<FormAttachmentsViewModel> (EXTRA_VIEWMODEL);
			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate())
				return;

			SetContentView (AResource.Layout.ActivitySingleFragment);

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			var attachmentsFragment = FormAttachmentsFragment.NewInstance (_vm);
			var transaction = SupportFragmentManager.BeginTransaction ();
			// Add rather than Replace: the fragment goes into the container without removing
			// anything already there.
			transaction.Add (AResource.Id.FragmentContainer, attachmentsFragment);
			transaction.Commit ();
		}

		protected override string GetActionBarTitle ()
		{
			return _vm.Title;
		}
	}
}
