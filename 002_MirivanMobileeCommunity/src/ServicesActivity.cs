/*
 * Shows a ServicesFragment for an optional parent service id and an optional contract, both read
 * from Intent string extras before base.OnCreate. A null parent id stands for the top level, with
 * an empty title and a fixed screen name. Otherwise the title and the analytics screen name come
 * from the Service record that ActiveModel<Service>.Find returns for that id.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using i18nNet;

using ActiveRecord.Mobile;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Display the services page. 
    /// 
    /// The page hosts a ServicesFragment for the given parent service and contract.
    /// </summary>
	[Activity (ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme = "@style/AppTheme")]
	public class ServicesActivity
		: BaseActivity
	{
        #region constants and fields
        public const string EXTRA_SERVICE_ID = "serviceid";
		public const string EXTRA_CONTRACT = "contract";


        /// <summary>
        /// Kept for GetActionBarTitle and ScreenName; null when the Intent has no service id extra.
        /// </summary>
        string _parentId;
		#endregion
	

		#region events management
		protected override void OnCreate (Bundle savedInstanceState)
		{
            _parentId = Intent.HasExtra (EXTRA_SERVICE_ID) ?Intent.GetStringExtra(EXTRA_SERVICE_ID): null;


            // Like the service id, a missing contract extra becomes null and is passed through to
            // the fragment as is.
            string contract = Intent.HasExtra (EXTRA_CONTRACT) ?Intent.GetStringExtra(EXTRA_CONTRACT): null;
            base.OnCreate (savedInstanceState);

            if (ShouldReturnAfterBaseCreate ())
                return;

            SetContentView(AResource.Layout.ActivitySingleFragment);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            Android.Support.V4.App.FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction ();
            fragmentTransaction.Replace (AResource.Id.FragmentContainer, ServicesFragment.NewInstance(_parentId, contract));
            fragmentTransaction.Commit ();

        }
        #endregion
        #region implemented abstract members of BaseActivity
        protected override string GetActionBarTitle ()
        {
            // Looks the service up on every call, and the result of Find is used without a null
            // check, so a non-null id is expected to match a stored Service.
            return _parentId != null? ActiveModel<Service>.Find(_parentId).Title.Translate() : "";
        }
        #endregion
        #region implemented abstract members of BaseActivity
        public override string ScreenName()
        {
            if (_parentId == null)
                return "Accueil";
            // The analytics name is built from the untranslated service title, while the action
            // bar shows the translated one.
            return   AnalyticsEvents.Screens.SummaryWithTitle(ActiveModel<Service>.Find(_parentId).Title);
        }

        #endregion
    }
}
