/*
 * Screen that hosts a single filter fragment. It takes the filters view model from the launching
 * intent, hands it to the fragment and uses its title for the action bar.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Android.Graphics;
using Android.Util;
using Android.Content;
using Java.Lang;
using Mirivan.Mobile.Toolkit;
using Android.Runtime;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// The listed configuration changes, such as rotation, are handled by the running activity
	/// instead of restarting it, so OnCreate, which adds the fragment, does not run again for them.
	/// </summary>
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme = "@style/AppTheme")]
	public class FilterActivity : BaseActivity
	{
		public const string EXTRA_VIEWMODEL = "viewmodel";

		FiltersViewModel _viewmodel;

		protected override void OnCreate (Bundle bundle)
		{
			// The view model is read before base.OnCreate, so it is already set if the base setup
			// asks for the action bar title.
			_viewmodel = Intent.GetExtra<FiltersViewModel> (EXTRA_VIEWMODEL);
			base.OnCreate (bundle);

			// When this reports true, neither the layout nor the fragment is created.
			if (ShouldReturnAfterBaseCreate ()) {
				return;
			}

			SetContentView (AResource.Layout.ActivitySingleFragment);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			var fragment = FilterFragment.NewInstance (_viewmodel);
			var transaction = SupportFragmentManager.BeginTransaction ();
			transaction.Add (AResource.Id.FragmentContainer, fragment);
			transaction.Commit ();
		}

		protected override string GetActionBarTitle ()
		{
			return _viewmodel.Title;
		}
	}
}
