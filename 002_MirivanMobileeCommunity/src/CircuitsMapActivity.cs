/*
 * Shows a circuits map fragment for the view model from the intent, reusing a fragment restored
 * with the activity and giving it the current view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using ReactiveUI;
using System.Reactive.Linq;
using Android.Support.V4.App;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Disposables;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Label = "", Theme="@style/AppTheme")]
	public class CircuitsMapActivity : BaseActivity
	{
		public const string EXTRA_VIEWMODEL ="viewmodel";
		private CircuitsMapViewModel _viewmodel;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ()) {
				return;
			}

			SetContentView (AResource.Layout.ActivitySingleFragment);

			_viewmodel = Intent.GetExtra <CircuitsMapViewModel> (EXTRA_VIEWMODEL);

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			// After recreation the fragment manager may already hold the map fragment; it gets the
			// view model again and no second fragment is added.
			var fragment = SupportFragmentManager.FindFragmentById (AResource.Id.FragmentContainer) as CircuitsMapFragment;
			if (fragment != null) {
				fragment.ViewModel = _viewmodel;
				return;
			}

			fragment = CircuitsMapFragment.NewInstance ();
			fragment.ViewModel = _viewmodel;

			var tx = SupportFragmentManager.BeginTransaction ();
			// Added only when no fragment was restored; a recreated activity reuses the restored one.
			tx.Add (AResource.Id.FragmentContainer, fragment);
			tx.Commit ();
		}
	}
}
