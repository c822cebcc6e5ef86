/*
 * Shows a postcard screen: the PostCardViewModel from the starting intent feeds a PostCardFragment
 * shown through DisplayFragment, and its Title becomes the action bar title.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using i18nNet;
using Android.Support.V4.App;
using ReactiveUI;
using Android.Views;
using Android.Media;
using Java.IO;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (UiOptions=UiOptions.SplitActionBarWhenNarrow, Theme="@style/AppTheme")]
	public class PostCardActivity : BaseActivity
	{
		public const string EXTRA_VIEW_MODEL = "viewmodel";
		private PostCardViewModel viewModel;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Read before base.OnCreate, so the view model is set before the base class runs.
			viewModel = Intent.GetExtra<PostCardViewModel>(EXTRA_VIEW_MODEL);

			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ())
				return;

			SetContentView (AResource.Layout.ActivitySingleFragment);

			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			this.DisplayFragment (PostCardFragment.NewInstance (viewModel), AResource.Id.FragmentContainer);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Reports every menu item as unhandled without consulting the base class, the home
			// button included.
			return false;
		}


		protected override string GetActionBarTitle ()
		{
			return viewModel.Title;
		}
	}
}
