/*
 * Hosts the credits screen: a single-fragment layout whose container receives a CreditsFragment,
 * with a translated title in the action bar.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;

using i18nNet;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	[Activity(UiOptions=UiOptions.SplitActionBarWhenNarrow, 
		Theme="@style/AppTheme.NoActionBar", Label="")]
	public class CreditsActivity : BaseActivity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// When the base activity says to stop here, no layout or fragment is set up.
			if (ShouldReturnAfterBaseCreate ())
				return;

			SetContentView (AResource.Layout.ActivitySingleFragment);

			var transaction = SupportFragmentManager.BeginTransaction ();

			transaction.Replace (AResource.Id.FragmentContainer, new CreditsFragment());

			transaction.Commit ();
		}

		protected override string GetActionBarTitle ()
		{
			return "credits".Translate ();
		}
	}
}
